// Stand-in for UnityEngine.EventSystems.BaseEventData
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

namespace UnityEngine.EventSystems
{
    public class BaseEventData : UnityEngine.EventSystems.AbstractEventData
    {
        private readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }

        /// <summary>The event system's selection; setting it selects through that event system.</summary>
        public GameObject selectedObject
        {
            get => eventSystem.currentSelectedGameObject;
            set => eventSystem.SetSelectedGameObject(value, this);
        }
    }
}
