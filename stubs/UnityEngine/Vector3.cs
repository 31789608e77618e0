// Stand-in for UnityEngine.Vector3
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
    public struct Vector3
    {
        public Vector3(float x, float y, float z) { }
        public float x;
        public float y;
        public float z;
        public static Vector3 back { get => throw new System.NotImplementedException(); }
        public static Vector3 down { get => throw new System.NotImplementedException(); }
        public static Vector3 forward { get => throw new System.NotImplementedException(); }
        public static Vector3 left { get => throw new System.NotImplementedException(); }
        public static Vector3 one { get => throw new System.NotImplementedException(); }
        public static Vector3 right { get => throw new System.NotImplementedException(); }
        public static Vector3 up { get => throw new System.NotImplementedException(); }
        public static Vector3 zero { get => throw new System.NotImplementedException(); }
        public Vector3 normalized { get => throw new System.NotImplementedException(); }
        public float sqrMagnitude { get => throw new System.NotImplementedException(); }
        public static float Distance(Vector3 a, Vector3 b) { throw new System.NotImplementedException(); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { throw new System.NotImplementedException(); }
        public static Vector3 operator +(Vector3 a, Vector3 b) { throw new System.NotImplementedException(); }
        public static Vector3 operator /(Vector3 a, float d) { throw new System.NotImplementedException(); }
        public static bool operator ==(Vector3 lhs, Vector3 rhs) { throw new System.NotImplementedException(); }
        public static bool operator !=(Vector3 lhs, Vector3 rhs) { throw new System.NotImplementedException(); }
        public static Vector3 operator *(Vector3 a, float d) { throw new System.NotImplementedException(); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { throw new System.NotImplementedException(); }
    }
}
