// Stand-in for UnityEngine.UI.InputField
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Editing starts when the field is selected or submitted; a second submit or leaving the field
    /// ends it and fires onEndEdit. While editing, arrow keys stay in the field. The text is set from code.</summary>
    public class InputField : UnityEngine.UI.Selectable, UnityEngine.EventSystems.ISubmitHandler
    {
        [SerializeField]
        private string m_Text = "";
        [SerializeField]
        private InputField.SubmitEvent m_OnEndEdit = new InputField.SubmitEvent();

        private bool editing;

        public InputField.SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public string text { get => m_Text; set => m_Text = value ?? ""; }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            editing = IsActive() && IsInteractable();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            EndEdit();
            base.OnDeselect(eventData);
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            if (editing)
            {
                EndEdit();
            }
            else
            {
                editing = true;
            }
        }

        public override void OnMove(AxisEventData eventData)
        {
            if (!editing)
            {
                base.OnMove(eventData);
            }
        }

        private void EndEdit()
        {
            if (editing)
            {
                editing = false;
                m_OnEndEdit.Invoke(m_Text);
            }
        }

        [Serializable]
        public class SubmitEvent : UnityEngine.Events.UnityEvent<string>
        {
        }
    }
}
