// Stand-in for UnityEngine.Input
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Input
    {
        internal static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Current = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Previous = new HashSet<KeyCode>();

        // The legacy input manager's default axes and buttons: name -> (negative keys, positive keys).
        static readonly Dictionary<string, (KeyCode[] negative, KeyCode[] positive)> s_Axes = new Dictionary<string, (KeyCode[], KeyCode[])>
        {
            { "Horizontal", (new[] { KeyCode.LeftArrow, KeyCode.A }, new[] { KeyCode.RightArrow, KeyCode.D }) },
            { "Vertical", (new[] { KeyCode.DownArrow, KeyCode.S }, new[] { KeyCode.UpArrow, KeyCode.W }) },
            { "Submit", (new KeyCode[0], new[] { KeyCode.Return, KeyCode.Space }) },
            { "Cancel", (new KeyCode[0], new[] { KeyCode.Escape }) },
        };

        /// <summary>The held keys of the new frame; Down/Up compare with the last one.</summary>
        internal static void NextFrame()
        {
            HashSet<KeyCode> previous = s_Previous;
            s_Previous = s_Current;
            s_Current = previous;
            s_Current.Clear();
            s_Current.UnionWith(s_Held);
        }

        internal static void ResetKeys()
        {
            s_Touches = new Touch[0];
            s_Held.Clear();
            s_Current.Clear();
            s_Previous.Clear();
        }

        /// <summary>
        /// Always zero in this stub, while Unity reports the pointer's screen position.
        /// </summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        // The fingers on the screen this frame, set by the host.
        internal static Touch[] s_Touches = new Touch[0];

        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

        static (KeyCode[] negative, KeyCode[] positive) Axis(string name)
        {
            // Only four axes exist here, so names that Unity's default input manager also defines,
            // such as Fire1, Jump or Mouse X, throw in this stub.
            if (!s_Axes.TryGetValue(name, out var axis))
            {
                throw new ArgumentException("Input Axis " + name + " is not setup.");
            }
            return axis;
        }

        static bool Any(KeyCode[] keys, Func<KeyCode, bool> test)
        {
            foreach (KeyCode key in keys)
            {
                if (test(key))
                {
                    return true;
                }
            }
            return false;
        }

        public static float GetAxisRaw(string axisName)
        {
            var axis = Axis(axisName);
            return (Any(axis.positive, GetKey) ? 1f : 0f) - (Any(axis.negative, GetKey) ? 1f : 0f);
        }

        public static bool GetButtonDown(string buttonName)
        {
            var axis = Axis(buttonName);
            return Any(axis.positive, GetKeyDown) || Any(axis.negative, GetKeyDown);
        }

        public static bool GetButtonUp(string buttonName)
        {
            var axis = Axis(buttonName);
            return Any(axis.positive, GetKeyUp) || Any(axis.negative, GetKeyUp);
        }

        public static bool GetKeyDown(KeyCode key) { return s_Current.Contains(key) && !s_Previous.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_Current.Contains(key) && s_Previous.Contains(key); }
        public static bool GetKey(KeyCode key) { return s_Current.Contains(key); }
        /// <summary>
        /// The mouse buttons never read as pressed in this stub, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return s_Touches[index];
        }
    }
}
