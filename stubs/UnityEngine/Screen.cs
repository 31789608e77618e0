// Stand-in for UnityEngine.Screen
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
    public sealed class Screen
    {
        public static Resolution currentResolution { get; }
        public static float dpi { get; }
        public static bool fullScreen { get; set; }
        public static int height { get; }
        public static ScreenOrientation orientation { get; set; }
        public static Resolution[] resolutions { get; }
        public static int width { get; }
        public static void SetResolution(int width, int height, bool fullscreen) { throw new System.NotImplementedException(); }
    }
}
