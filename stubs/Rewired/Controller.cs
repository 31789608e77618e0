// Stand-in for Rewired.Controller
using System;

namespace Rewired
{
    public abstract class Controller
    {
        internal readonly string[] axisNames;
        internal readonly string[] buttonNames;
        internal readonly float[] axes;
        internal readonly bool[] buttons;
        private readonly float[] prevAxes;
        private readonly bool[] prevButtons;
        private float lastTimeChanged;

        private protected Controller(ControllerType type, int id, string name, string[] axisNames, string[] buttonNames)
        {
            this.type = type;
            this.id = id;
            this.name = name;
            this.axisNames = axisNames;
            this.buttonNames = buttonNames;
            axes = new float[axisNames.Length];
            prevAxes = new float[axisNames.Length];
            buttons = new bool[buttonNames.Length];
            prevButtons = new bool[buttonNames.Length];
        }

        public int id { get; }
        /// <summary>
        /// Always true in this stub, while Rewired reports false once a controller is disconnected.
        /// </summary>
        public bool isConnected => true;
        public string name { get; }
        public string tag { get; set; }
        public ControllerType type { get; }

        public bool GetAnyButton()
        {
            return Array.IndexOf(buttons, true) >= 0;
        }

        public bool GetAnyButtonDown()
        {
            return FirstButtonDown() >= 0;
        }

        public bool GetButtonDown(int index)
        {
            return index >= 0 && index < buttons.Length && buttons[index] && !prevButtons[index];
        }

        public float GetLastTimeAnyElementChanged()
        {
            return lastTimeChanged;
        }

        /// <summary>Reads this frame's element values into axes and buttons.</summary>
        internal abstract void ReadInput();

        internal void UpdateState(float now)
        {
            Array.Copy(axes, prevAxes, axes.Length);
            Array.Copy(buttons, prevButtons, buttons.Length);
            ReadInput();
            for (int i = 0; i < axes.Length; i++)
            {
                if (axes[i] != prevAxes[i])
                    Changed(now);
            }
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i] != prevButtons[i])
                    Changed(now);
            }
        }

        /// <summary>Whether any element has changed since the controller was created.</summary>
        internal bool HasChanged { get; private set; }

        private void Changed(float now)
        {
            lastTimeChanged = now;
            HasChanged = true;
        }

        internal int FirstButtonDown()
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i] && !prevButtons[i])
                    return i;
            }
            return -1;
        }

        /// <summary>Element identifiers number the axes first, then the buttons.</summary>
        internal virtual int ElementIdentifierId(bool isAxis, int index)
        {
            return isAxis ? index : axes.Length + index;
        }

        internal string ElementName(bool isAxis, int index)
        {
            return isAxis ? axisNames[index] : buttonNames[index];
        }
    }
}
