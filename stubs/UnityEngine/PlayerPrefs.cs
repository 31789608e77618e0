// Stand-in for UnityEngine.PlayerPrefs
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
    public class PlayerPrefs
    {
        public static float GetFloat(string key, float defaultValue) { throw new System.NotImplementedException(); }
        public static float GetFloat(string key) { throw new System.NotImplementedException(); }
        public static int GetInt(string key, int defaultValue) { throw new System.NotImplementedException(); }
        public static int GetInt(string key) { throw new System.NotImplementedException(); }
        public static bool HasKey(string key) { throw new System.NotImplementedException(); }
        public static void Save() { throw new System.NotImplementedException(); }
        public static void SetFloat(string key, float value) { throw new System.NotImplementedException(); }
        public static void SetInt(string key, int value) { throw new System.NotImplementedException(); }
    }
}
