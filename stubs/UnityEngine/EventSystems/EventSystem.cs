// Stand-in for UnityEngine.EventSystems.EventSystem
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
    public class EventSystem : UnityEngine.EventSystems.UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; }
        public void SetSelectedGameObject(GameObject selected) { throw new System.NotImplementedException(); }
    }
}
