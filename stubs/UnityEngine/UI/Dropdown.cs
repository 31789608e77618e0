// Stand-in for UnityEngine.UI.Dropdown
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class Dropdown : UnityEngine.UI.Selectable, UnityEngine.EventSystems.ISubmitHandler
    {
        public Text captionText { get; set; }
        public Dropdown.DropdownEvent onValueChanged { get; set; }
        public List<Dropdown.OptionData> options { get; set; }
        public int value { get; set; }
        public virtual void OnPointerClick(PointerEventData eventData) { throw new System.NotImplementedException(); }
        public virtual void OnSubmit(BaseEventData eventData) { throw new System.NotImplementedException(); }
        public class DropdownEvent : UnityEngine.Events.UnityEvent<int>
        {
        }
        public class OptionData
        {
            public string text { get; set; }
        }
    }
}
