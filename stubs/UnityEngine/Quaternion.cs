// Stand-in for UnityEngine.Quaternion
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
    public struct Quaternion
    {
        public static Quaternion identity { get => throw new System.NotImplementedException(); }
        public static Quaternion Euler(float x, float y, float z) { throw new System.NotImplementedException(); }
        public static Vector3 operator *(Quaternion rotation, Vector3 point) { throw new System.NotImplementedException(); }
    }
}
