// Stand-in for Rewired.ControllerType
namespace Rewired
{
    public enum ControllerType
    {
        Joystick = 2,
        Keyboard = 0,
        Mouse = 1,
        Custom = 20,
    }
}
