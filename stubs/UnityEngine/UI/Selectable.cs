// Stand-in for UnityEngine.UI.Selectable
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
    public class Selectable : UnityEngine.EventSystems.UIBehaviour, UnityEngine.EventSystems.ISelectHandler, UnityEngine.EventSystems.IDeselectHandler
    {
        public ColorBlock colors { get; set; }
        public bool interactable { get; set; }
        public Navigation navigation { get; set; }
        public virtual bool IsInteractable() { throw new System.NotImplementedException(); }
        public virtual void OnDeselect(BaseEventData eventData) { throw new System.NotImplementedException(); }
        public virtual void OnPointerEnter(PointerEventData eventData) { throw new System.NotImplementedException(); }
        public virtual void OnSelect(BaseEventData eventData) { throw new System.NotImplementedException(); }
        public virtual void Select() { throw new System.NotImplementedException(); }
    }
}
