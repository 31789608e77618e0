// Stand-in for Rewired.Joystick: a gamepad with buttons only, plugged in and pressed by the host through JoystickDevices.
namespace Rewired
{
    public class Joystick : Rewired.ControllerWithAxes
    {
        internal static readonly string[] ButtonNames = { "A", "B", "X", "Y", "Back", "Start", "DPadUp", "DPadDown", "DPadLeft", "DPadRight" };

        internal readonly bool[] held = new bool[ButtonNames.Length];

        internal Joystick(int id, string name)
            : base(ControllerType.Joystick, id, name, new string[0], ButtonNames)
        {
        }

        internal override void ReadInput()
        {
            System.Array.Copy(held, buttons, buttons.Length);
        }
    }
}
