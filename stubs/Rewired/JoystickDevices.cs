// Stand-in for the gamepads a player plugs in, unplugs and presses: the host's side of Rewired's device input.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public static class JoystickDevices
    {
        /// <summary>Plugs in a gamepad with the lowest free id; Rewired reports it connected.</summary>
        public static Joystick Connect()
        {
            return ReInput.controllers.Connect();
        }

        /// <summary>Unplugs the gamepad: Rewired reports it about to disconnect, unassigns it and reports it disconnected.</summary>
        public static bool Disconnect(int joystickId)
        {
            return ReInput.controllers.Disconnect(joystickId);
        }

        /// <summary>The buttons held on the gamepad from the next frame on, by name (A, B, X, Y, Back, Start, DPadUp, DPadDown, DPadLeft, DPadRight).</summary>
        public static void SetHeldButtons(int joystickId, IEnumerable<string> buttonNames)
        {
            var joystick = ReInput.controllers.GetJoystick(joystickId) ?? throw new ArgumentException("No joystick " + joystickId);
            Array.Clear(joystick.held);
            foreach (var name in buttonNames)
            {
                int index = Array.FindIndex(Joystick.ButtonNames, b => string.Equals(b, name, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                    throw new ArgumentException("No button " + name + " (" + string.Join(", ", Joystick.ButtonNames) + ")");
                joystick.held[index] = true;
            }
        }
    }
}
