// Stand-in for UnityEngine.Mathf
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
    public static class Mathf
    {
        public const float Deg2Rad = 0.017453292f;
        public static float Abs(float f) { throw new System.NotImplementedException(); }
        public static float Clamp(float value, float min, float max) { throw new System.NotImplementedException(); }
        public static float Cos(float f) { throw new System.NotImplementedException(); }
        public static float Floor(float f) { throw new System.NotImplementedException(); }
        public static int FloorToInt(float f) { throw new System.NotImplementedException(); }
        public static float Lerp(float a, float b, float t) { throw new System.NotImplementedException(); }
        public static int Max(int a, int b) { throw new System.NotImplementedException(); }
        public static int Min(int a, int b) { throw new System.NotImplementedException(); }
        public static int RoundToInt(float f) { throw new System.NotImplementedException(); }
        public static float Sign(float f) { throw new System.NotImplementedException(); }
        public static float Sin(float f) { throw new System.NotImplementedException(); }
    }
}
