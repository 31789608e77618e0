// Stand-in for UnityEngine.UI.Button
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
    public class Button : UnityEngine.UI.Selectable
    {
        public Button.ButtonClickedEvent onClick { get; set; }
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent
        {
        }
    }
}
