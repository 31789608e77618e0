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
    [Serializable]
    public class UnityEvent : UnityEngine.Events.UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }

        public void Invoke()
        {
            foreach (UnityAction call in Calls())
            {
                call();
            }
        }

        public void RemoveListener(UnityAction call) { RemoveCall(call); }
    }
}
