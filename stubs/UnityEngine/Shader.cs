// Stand-in for UnityEngine.Shader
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
    public sealed class Shader : UnityEngine.Object
    {
        public static void SetGlobalFloatArray(string name, float[] values) { throw new System.NotImplementedException(); }
        public static void SetGlobalFloat(string name, float value) { throw new System.NotImplementedException(); }
        public static void SetGlobalInt(string name, int value) { throw new System.NotImplementedException(); }
        public static void SetGlobalVectorArray(string name, Vector4[] values) { throw new System.NotImplementedException(); }
        public static void SetGlobalVector(string name, Vector4 value) { throw new System.NotImplementedException(); }
    }
}
