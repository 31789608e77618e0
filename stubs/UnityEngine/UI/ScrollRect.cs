// Stand-in for UnityEngine.UI.ScrollRect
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
    public class ScrollRect : UnityEngine.EventSystems.UIBehaviour
    {
        public RectTransform content { get; set; }
        public float verticalNormalizedPosition { get; set; }
        public ScrollRect.ScrollbarVisibility verticalScrollbarVisibility { get; set; }
        public enum ScrollbarVisibility
        {
            AutoHide = 1,
        }
    }
}
