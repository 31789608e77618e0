// Stand-in for Rewired.Data.Mapping.HardwareJoystickMap
using UnityEngine;

namespace Rewired.Data.Mapping
{
    /// <summary>A joystick definition asset; the game reads the name of the controller it describes.</summary>
    public class HardwareJoystickMap : UnityEngine.ScriptableObject
    {
        [SerializeField]
        private string controllerName;

        public string ControllerName => controllerName;
    }
}
