// Stand-in for UnityEngine.Time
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
    public class Time
    {
        public static float deltaTime { get; }
        public static float realtimeSinceStartup { get; }
        public static float timeScale { get; set; }
        public static float timeSinceLevelLoad { get; }
        public static float time { get; }
        public static float unscaledDeltaTime { get; }
        public static float unscaledTime { get; }
    }
}
