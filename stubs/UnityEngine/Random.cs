// Stand-in for UnityEngine.Random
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
    public static class Random
    {
        public static float value { get; }
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax) { throw new System.NotImplementedException(); }
        public static float Range(float min, float max) { throw new System.NotImplementedException(); }
        public static int Range(int min, int max) { throw new System.NotImplementedException(); }
    }
}
