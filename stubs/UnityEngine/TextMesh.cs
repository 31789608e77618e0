// Stand-in for UnityEngine.TextMesh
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
    public sealed class TextMesh : UnityEngine.Component
    {
        [field: SerializeField] public string text { get; set; }
    }
}
