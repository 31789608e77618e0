// Stand-in for UnityEngine.CanvasGroup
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
    public sealed class CanvasGroup : UnityEngine.Behaviour
    {
        public float alpha { get; set; }
        public bool interactable { get; set; }
    }
}
