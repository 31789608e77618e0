// Stand-in for Rewired.Keyboard
using System;
using UnityEngine;

namespace Rewired
{
    /// <summary>The keyboard read from the Input stand-in; its button index and element id are the KeyCode value.</summary>
    public sealed class Keyboard : Rewired.Controller
    {
        // KeyCode values from Mouse0 on are mouse and joystick buttons.
        private const int KeyCount = 323;

        private static readonly KeyCode[] keys = Array.FindAll(Enum.GetValues<KeyCode>(), k => k > KeyCode.None && (int)k < KeyCount);

        internal Keyboard() : base(ControllerType.Keyboard, 0, "Keyboard", new string[0], KeyNames())
        {
        }

        private static string[] KeyNames()
        {
            var names = new string[KeyCount];
            foreach (var key in keys)
                names[(int)key] = key.ToString();
            return names;
        }

        internal override void ReadInput()
        {
            foreach (var key in keys)
                buttons[(int)key] = Input.GetKey(key);
        }
    }
}
