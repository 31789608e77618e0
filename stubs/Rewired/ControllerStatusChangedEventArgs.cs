// Stand-in for Rewired.ControllerStatusChangedEventArgs
namespace Rewired
{
    public sealed class ControllerStatusChangedEventArgs : System.EventArgs
    {
        public Controller controller { get; }
        public ControllerType controllerType { get; }
        public string name { get; }
    }
}
