// Stand-in for Rewired.Joystick: no joystick is attached on this machine, so none is ever created.
namespace Rewired
{
    public class Joystick : Rewired.ControllerWithAxes
    {
        internal Joystick(int id, string name, string[] axisNames, string[] buttonNames)
            : base(ControllerType.Joystick, id, name, axisNames, buttonNames)
        {
        }

        internal override void ReadInput()
        {
        }
    }
}
