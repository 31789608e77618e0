// Stand-in for UnityEngine.UI.Toggle
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Clicks do nothing here; Unity's Toggle also flips on a pointer click and keeps the members
    /// of a ToggleGroup exclusive.
    /// </summary>
    public class Toggle : UnityEngine.UI.Selectable, UnityEngine.EventSystems.ISubmitHandler
    {
        public Toggle.ToggleEvent onValueChanged = new Toggle.ToggleEvent();

        [SerializeField]
        private bool m_IsOn;

        /// <summary>A change fires onValueChanged with the new state.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        [Serializable]
        public class ToggleEvent : UnityEngine.Events.UnityEvent<bool>
        {
        }
    }
}
