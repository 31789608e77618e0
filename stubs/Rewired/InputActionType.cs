// Stand-in for Rewired.InputActionType
namespace Rewired
{
    public enum InputActionType
    {
        Axis = 0,
        Button = 1,
    }
}
