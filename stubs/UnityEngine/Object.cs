// Stand-in for UnityEngine.Object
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
    public class Object
    {
        public string name { get; set; }
        public static void DestroyImmediate(Object obj) { throw new System.NotImplementedException(); }
        public static void Destroy(Object obj, float t) { throw new System.NotImplementedException(); }
        public static void Destroy(Object obj) { throw new System.NotImplementedException(); }
        public static T FindObjectOfType<T>() where T : Object { throw new System.NotImplementedException(); }
        public static T[] FindObjectsOfType<T>() where T : Object { throw new System.NotImplementedException(); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { throw new System.NotImplementedException(); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { throw new System.NotImplementedException(); }
        public static T Instantiate<T>(T original) where T : Object { throw new System.NotImplementedException(); }
        public static bool operator ==(Object x, Object y) { throw new System.NotImplementedException(); }
        public static implicit operator bool(Object exists) { throw new System.NotImplementedException(); }
        public static bool operator !=(Object x, Object y) { throw new System.NotImplementedException(); }
    }
}
