// Stand-in for UnityEngine.UI.Slider
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A horizontal slider (left is the minimum): its value stays within the range and moves
    /// by Move left/right where no neighbour takes the selection that way.</summary>
    public class Slider : UnityEngine.UI.Selectable
    {
        [SerializeField]
        private RectTransform m_HandleRect;
        [SerializeField]
        private float m_MinValue;
        [SerializeField]
        private float m_MaxValue = 1f;
        [SerializeField]
        private float m_Value;
        [SerializeField]
        private Slider.SliderEvent m_OnValueChanged = new Slider.SliderEvent();

        public RectTransform handleRect { get => m_HandleRect; set => m_HandleRect = value; }
        public Slider.SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public float minValue
        {
            get => m_MinValue;
            set { m_MinValue = value; Set(m_Value); }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set { m_MaxValue = value; Set(m_Value); }
        }

        /// <summary>A change fires onValueChanged with the clamped value.</summary>
        public virtual float value
        {
            get => m_Value;
            set => Set(value);
        }

        /// <summary>
        /// Always a tenth of the range, so 0 to 1 steps by 0.1; this stub has no whole-number mode,
        /// where Unity steps by 1.
        /// </summary>
        private float StepSize => (m_MaxValue - m_MinValue) * 0.1f;

        private void Set(float input)
        {
            float v = input < m_MinValue ? m_MinValue : input > m_MaxValue ? m_MaxValue : input;
            if (v == m_Value)
            {
                return;
            }
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }

        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                base.OnMove(eventData);
                return;
            }
            switch (eventData.moveDir)
            {
                case MoveDirection.Left when FindSelectableOnLeft() == null:
                    Set(value - StepSize);
                    break;
                case MoveDirection.Right when FindSelectableOnRight() == null:
                    Set(value + StepSize);
                    break;
                default:
                    base.OnMove(eventData);
                    break;
            }
        }

        // With automatic navigation left and right always move the value.
        public override Selectable FindSelectableOnLeft()
        {
            return navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnLeft();
        }

        public override Selectable FindSelectableOnRight()
        {
            return navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnRight();
        }

        [Serializable]
        public class SliderEvent : UnityEngine.Events.UnityEvent<float>
        {
        }
    }
}
