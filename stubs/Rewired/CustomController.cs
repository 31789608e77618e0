// Stand-in for Rewired.CustomController
using System;

namespace Rewired
{
    /// <summary>A controller whose element values the game sets (usually in ReInput.InputSourceUpdateEvent); values hold until set again.</summary>
    public sealed class CustomController : Rewired.ControllerWithAxes
    {
        private readonly float[] axisValues;
        private readonly bool[] buttonValues;

        internal CustomController(UserData.CustomControllerData source, int id, string tag)
            : base(ControllerType.Custom, id, source.name, source.axes.ToArray(), source.buttons.ToArray())
        {
            sourceControllerId = source.id;
            this.tag = tag;
            axisValues = new float[source.axes.Count];
            buttonValues = new bool[source.buttons.Count];
        }

        internal int sourceControllerId { get; }

        public void SetAxisValue(int index, float value)
        {
            axisValues[index] = Math.Clamp(value, -1f, 1f);
        }

        public void SetButtonValue(int index, bool value)
        {
            buttonValues[index] = value;
        }

        internal override void ReadInput()
        {
            Array.Copy(axisValues, axes, axes.Length);
            Array.Copy(buttonValues, buttons, buttons.Length);
        }
    }
}
