// Stand-in for UnityEngine.UI.Dropdown
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Shows the chosen option in its caption. Submit or click opens the list: a "Dropdown List" child
    /// cloned from the template, one item (the template's Toggle) per option, linked up and down; choosing an
    /// item sets the value and closes the list.</summary>
    public class Dropdown : UnityEngine.UI.Selectable, UnityEngine.EventSystems.ISubmitHandler
    {
        [SerializeField]
        private RectTransform m_Template;
        [SerializeField]
        private Text m_CaptionText;
        [SerializeField]
        private int m_Value;
        [SerializeField]
        private List<Dropdown.OptionData> m_Options = new List<Dropdown.OptionData>();
        [SerializeField]
        private Dropdown.DropdownEvent m_OnValueChanged = new Dropdown.DropdownEvent();

        private GameObject list;

        public RectTransform template { get => m_Template; set => m_Template = value; }
        public Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        public Dropdown.DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public List<Dropdown.OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }

        /// <summary>A change fires onValueChanged; with no options the value stays.</summary>
        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || m_Options.Count == 0)
                {
                    return;
                }
                m_Value = Math.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_Template != null)
            {
                m_Template.gameObject.SetActive(false);
            }
        }

        protected override void Start()
        {
            base.Start();
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText != null)
            {
                m_CaptionText.text = m_Options.Count > 0 ? m_Options[Math.Clamp(m_Value, 0, m_Options.Count - 1)].text ?? "" : "";
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }

        public virtual void OnSubmit(BaseEventData eventData) { Show(); }

        public void Show()
        {
            if (!IsActive() || !IsInteractable() || list != null || m_Template == null)
            {
                return;
            }
            // No blocker is made here, so clicking outside leaves the list open, unlike Unity,
            // which adds a Blocker object that hides the list.
            list = Instantiate(m_Template.gameObject, transform);
            list.name = "Dropdown List";
            list.SetActive(true);
            Toggle prototype = list.GetComponentInChildren<Toggle>();
            if (prototype == null)
            {
                Debug.LogError("The dropdown template has no item with a Toggle.");
                DestroyImmediate(list);
                return;
            }
            Toggle previous = null;
            Toggle chosen = null;
            for (int i = 0; i < m_Options.Count; i++)
            {
                Toggle item = Instantiate(prototype, prototype.transform.parent);
                item.name = "Item " + i + ": " + m_Options[i].text;
                item.isOn = i == m_Value;
                Text label = item.GetComponentInChildren<Text>();
                if (label != null)
                {
                    label.text = m_Options[i].text;
                }
                int index = i;
                item.onValueChanged.AddListener(_ => SelectItem(index));
                var nav = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = previous };
                item.navigation = nav;
                if (previous != null)
                {
                    var previousNav = previous.navigation;
                    previousNav.selectOnDown = item;
                    previous.navigation = previousNav;
                }
                previous = item;
                if (i == m_Value)
                {
                    chosen = item;
                }
            }
            DestroyImmediate(prototype.gameObject);
            if (chosen != null && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(chosen.gameObject);
            }
        }

        /// <summary>Closes the list and gives the selection back to the dropdown.</summary>
        public void Hide()
        {
            if (list == null)
            {
                return;
            }
            // The list goes at once here, unlike Unity, which fades it out and destroys it after a
            // short delay.
            Destroy(list);
            list = null;
            Select();
        }

        private void SelectItem(int index)
        {
            value = index;
            Hide();
        }

        [Serializable]
        public class DropdownEvent : UnityEngine.Events.UnityEvent<int>
        {
        }

        [Serializable]
        public class OptionData
        {
            [SerializeField]
            private string m_Text;

            public OptionData() { }

            public OptionData(string text) { m_Text = text; }

            public string text { get => m_Text; set => m_Text = value; }
        }
    }
}
