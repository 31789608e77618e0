// Stand-in part of Rewired: one action's value and button timing for one player, updated once a frame.
using System;

namespace Rewired
{
    internal sealed class ActionState
    {
        /// <summary>Answers for an action name that does not exist: nothing is ever pressed.</summary>
        internal static readonly ActionState None = new ActionState(null);

        internal ActionState(InputBehavior behavior)
        {
            this.behavior = behavior;
        }

        internal readonly InputBehavior behavior;
        internal readonly ButtonState positive = new ButtonState();
        internal readonly ButtonState negative = new ButtonState();
        internal float sum;
        internal float value;
        internal float prevValue;

        internal bool AnyButtonDown => positive.Down || negative.Down;

        /// <summary>Takes this frame's summed contributions as the new value.</summary>
        internal void Update(float now)
        {
            prevValue = value;
            value = Math.Clamp(sum, -1f, 1f);
            positive.Update(value > behavior.buttonDeadZone, now, behavior);
            negative.Update(value < -behavior.buttonDeadZone, now, behavior);
        }
    }

    /// <summary>The button view of one pole: held, edges, repeat and short/long press moments.</summary>
    internal sealed class ButtonState
    {
        internal bool held;
        internal bool prevHeld;
        internal bool repeating;
        internal bool shortPressDown;
        internal bool longPressDown;
        private float pressTime;
        private float duration;
        private float nextRepeat;

        internal bool Down => held && !prevHeld;
        internal bool Up => !held && prevHeld;

        internal void Update(bool isHeld, float now, InputBehavior behavior)
        {
            prevHeld = held;
            held = isHeld;
            float prevDuration = duration;
            if (Down)
            {
                pressTime = now;
                nextRepeat = now + behavior.buttonRepeatDelay;
            }
            duration = held ? now - pressTime : 0f;
            shortPressDown = Reached(behavior.buttonShortPressTime, prevDuration);
            longPressDown = Reached(behavior.buttonLongPressTime, prevDuration);

            // Repeats on the press, then after the delay at the repeat rate while held.
            repeating = Down;
            if (held && !Down && now >= nextRepeat)
            {
                repeating = true;
                nextRepeat += 1f / behavior.buttonRepeatRate;
                if (nextRepeat <= now)
                    nextRepeat = now + 1f / behavior.buttonRepeatRate;
            }
        }

        /// <summary>True on the frame the hold first lasts the given time.</summary>
        private bool Reached(float time, float prevDuration)
        {
            return held && duration >= time && (Down || prevDuration < time);
        }
    }
}
