// Stand-in for UnityEngine.Vector2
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
    public struct Vector2
    {
        public Vector2(float x, float y) { }
        public float x;
        public float y;
        public static Vector2 right { get => throw new System.NotImplementedException(); }
        public static Vector2 up { get => throw new System.NotImplementedException(); }
        public static Vector2 zero { get => throw new System.NotImplementedException(); }
        public float magnitude { get => throw new System.NotImplementedException(); }
        public static Vector2 operator +(Vector2 a, Vector2 b) { throw new System.NotImplementedException(); }
        public static implicit operator Vector2(Vector3 v) { throw new System.NotImplementedException(); }
        public static implicit operator Vector3(Vector2 v) { throw new System.NotImplementedException(); }
        public static Vector2 operator *(Vector2 a, float d) { throw new System.NotImplementedException(); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { throw new System.NotImplementedException(); }
    }
}
