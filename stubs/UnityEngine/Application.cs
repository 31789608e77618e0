// Stand-in for UnityEngine.Application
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
    public class Application
    {
        public static bool isPlaying { get; }
        public static string persistentDataPath { get; }
        public static RuntimePlatform platform { get; }
        public static string productName { get; }
        public static string streamingAssetsPath { get; }
        public static SystemLanguage systemLanguage { get; }
        public static string version { get; }
        public static bool IsPlaying(Object obj) { throw new System.NotImplementedException(); }
        public static void OpenURL(string url) { throw new System.NotImplementedException(); }
    }
}
