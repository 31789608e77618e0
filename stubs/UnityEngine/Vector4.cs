// Stand-in for UnityEngine.Vector4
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
    public struct Vector4
    {
        public Vector4(float x, float y, float z) { }
        public Vector4(float x, float y) { }
        public float w;
        public float x;
        public float y;
        public float z;
        public static implicit operator Vector3(Vector4 v) { throw new System.NotImplementedException(); }
        public static implicit operator Vector4(Vector3 v) { throw new System.NotImplementedException(); }
        public static bool operator !=(Vector4 lhs, Vector4 rhs) { throw new System.NotImplementedException(); }
        public static bool operator ==(Vector4 lhs, Vector4 rhs) { throw new System.NotImplementedException(); }
        public static Vector4 operator -(Vector4 a, Vector4 b) { throw new System.NotImplementedException(); }
    }
}
