// Stand-in for UnityEngine.Camera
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
    public sealed class Camera : UnityEngine.Behaviour
    {
        public static Camera main { get; }
        public float aspect { get; set; }
        public Color backgroundColor { get; set; }
        public float depth { get; set; }
        public float nearClipPlane { get; set; }
        public float orthographicSize { get; set; }
    }
}
