// Stand-in for UnityEngine.RectTransform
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

namespace UnityEngine
{
    public sealed class RectTransform : UnityEngine.Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Rect rect { get; }
        public Vector2 sizeDelta { get; set; }
    }
}
