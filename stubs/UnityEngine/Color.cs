// Stand-in for UnityEngine.Color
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
    public struct Color
    {
        public Color(float r, float g, float b, float a) { }
        public Color(float r, float g, float b) { }
        public float a;
        public float b;
        public float g;
        public float r;
        public static Color black { get => throw new System.NotImplementedException(); }
        public static Color blue { get => throw new System.NotImplementedException(); }
        public static Color green { get => throw new System.NotImplementedException(); }
        public static Color white { get => throw new System.NotImplementedException(); }
        public static Color HSVToRGB(float H, float S, float V) { throw new System.NotImplementedException(); }
        public static Color Lerp(Color a, Color b, float t) { throw new System.NotImplementedException(); }
        public static void RGBToHSV(Color rgbColor, out float H, out float S, out float V) { throw new System.NotImplementedException(); }
        public static implicit operator Color(Vector4 v) { throw new System.NotImplementedException(); }
        public static implicit operator Vector4(Color c) { throw new System.NotImplementedException(); }
        public static Color operator *(Color a, float b) { throw new System.NotImplementedException(); }
    }
}
