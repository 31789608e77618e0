// Stand-in for UnityEngine.Events.UnityEvent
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

namespace UnityEngine.Events
{
    public class UnityEvent : UnityEngine.Events.UnityEventBase
    {
        public void AddListener(UnityAction call) { throw new System.NotImplementedException(); }
        public void Invoke() { throw new System.NotImplementedException(); }
        public void RemoveListener(UnityAction call) { throw new System.NotImplementedException(); }
    }
}
