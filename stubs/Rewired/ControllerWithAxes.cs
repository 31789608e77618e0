// Stand-in for Rewired.ControllerWithAxes
namespace Rewired
{
    public abstract class ControllerWithAxes : Rewired.Controller
    {
        private protected ControllerWithAxes(ControllerType type, int id, string name, string[] axisNames, string[] buttonNames)
            : base(type, id, name, axisNames, buttonNames)
        {
        }
    }
}
