// Stand-in for UnityEngine.UI.Toggle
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
    public class Toggle : UnityEngine.UI.Selectable, UnityEngine.EventSystems.ISubmitHandler
    {
        public Toggle.ToggleEvent onValueChanged;
        public bool isOn { get; set; }
        public virtual void OnSubmit(BaseEventData eventData) { throw new System.NotImplementedException(); }
        public class ToggleEvent : UnityEngine.Events.UnityEvent<bool>
        {
        }
    }
}
