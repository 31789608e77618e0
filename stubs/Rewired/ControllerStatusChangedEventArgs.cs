// Stand-in for Rewired.ControllerStatusChangedEventArgs
namespace Rewired
{
    /// <summary>
    /// Unlike Rewired's, these arguments carry no controllerId.
    /// </summary>
    public sealed class ControllerStatusChangedEventArgs : System.EventArgs
    {
        internal ControllerStatusChangedEventArgs(Controller controller)
        {
            this.controller = controller;
            controllerType = controller.type;
            name = controller.name;
        }

        public Controller controller { get; }
        public ControllerType controllerType { get; }
        public string name { get; }
    }
}
