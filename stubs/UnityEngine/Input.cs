// Stand-in for UnityEngine.Input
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
    public class Input
    {
        public static Vector3 mousePosition { get; }
        public static int touchCount { get; }
        public static Touch[] touches { get; }
        public static float GetAxisRaw(string axisName) { throw new System.NotImplementedException(); }
        public static bool GetButtonDown(string buttonName) { throw new System.NotImplementedException(); }
        public static bool GetButtonUp(string buttonName) { throw new System.NotImplementedException(); }
        public static bool GetKeyDown(KeyCode key) { throw new System.NotImplementedException(); }
        public static bool GetKey(KeyCode key) { throw new System.NotImplementedException(); }
        public static bool GetMouseButtonDown(int button) { throw new System.NotImplementedException(); }
        public static bool GetMouseButton(int button) { throw new System.NotImplementedException(); }
        public static bool GetMouseButtonUp(int button) { throw new System.NotImplementedException(); }
        public static Touch GetTouch(int index) { throw new System.NotImplementedException(); }
    }
}
