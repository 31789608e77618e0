// Stand-in for UnityEngine.UI.Button
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : UnityEngine.UI.Selectable, UnityEngine.EventSystems.ISubmitHandler
    {
        [SerializeField]
        private Button.ButtonClickedEvent m_OnClick = new Button.ButtonClickedEvent();

        public Button.ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        /// <summary>
        /// Any pointer button presses the button here, unlike Unity, where only the left button
        /// does.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { Press(); }

        public virtual void OnSubmit(BaseEventData eventData) { Press(); }

        private void Press()
        {
            if (IsActive() && IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }

        [Serializable]
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent
        {
        }
    }
}
