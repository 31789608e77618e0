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
        [field: SerializeField] public float planeDistance { get; set; } = 100f;
        [field: SerializeField] public int sortingOrder { get; set; }
        [field: SerializeField] public Camera worldCamera { get; set; }
    }
}
