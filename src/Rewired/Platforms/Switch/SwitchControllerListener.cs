/*
 * Rewired listener for Switch controllers. The static listen property reads and sets the enabled
 * flag of the one stored instance. When there is no instance, reading gives false and setting does
 * nothing.
 */
using UnityEngine;

namespace Rewired.Platforms.Switch {
    public sealed class SwitchControllerListener : MonoBehaviour {
        private static SwitchControllerListener _instance;

        [SerializeField]
        [Tooltip("If true, will listen for input on start.")]
        private bool _listenOnStart;

        public static event System.Action<Rewired.Joystick> JoystickSelectedEvent;
        public static event System.Action<Rewired.Joystick, Rewired.Joystick> JoysticksCombinedEvent;

        public static bool listen {
            get {
                if (_instance == null) return false;
                return _instance.enabled;
            }
            set {
                if (_instance == null) return;
                _instance.enabled = value;
            }
        }
    }
}
