// Stand-in for UnityEngine.Canvas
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
    public sealed class Canvas : UnityEngine.Behaviour
    {
        public float planeDistance { get; set; }
        public int sortingOrder { get; set; }
        public Camera worldCamera { get; set; }
    }
}
