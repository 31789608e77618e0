// Stand-in for UnityEngine.UI.InputField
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
    public class InputField : UnityEngine.UI.Selectable
    {
        public InputField.SubmitEvent onEndEdit { get; set; }
        public string text { get; set; }
        public class SubmitEvent : UnityEngine.Events.UnityEvent<string>
        {
        }
    }
}
