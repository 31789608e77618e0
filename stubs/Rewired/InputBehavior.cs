// Stand-in for Rewired.InputBehavior
namespace Rewired
{
    /// <summary>A player's copy of the button timing settings that its actions use.</summary>
    public class InputBehavior
    {
        internal InputBehavior(UserData.InputBehaviorData data)
        {
            id = data.id;
            buttonDeadZone = data.buttonDeadZone;
            buttonRepeatDelay = data.buttonRepeatDelay;
            buttonRepeatRate = data.buttonRepeatRate;
            buttonShortPressTime = data.buttonShortPressTime;
            buttonLongPressTime = data.buttonLongPressTime;
            joystickAxisSensitivity = data.joystickAxisSensitivity;
        }

        internal int id { get; }
        /// <summary>
        /// Internal and read-only here, while Rewired's InputBehavior lets game code read and set
        /// these settings.
        /// </summary>
        internal float buttonDeadZone { get; }
        internal float buttonRepeatDelay { get; }
        internal float buttonRepeatRate { get; }
        internal float buttonShortPressTime { get; }
        internal float buttonLongPressTime { get; }
        public float joystickAxisSensitivity { get; set; }
    }
}
