// Stand-in for UnityEngine.Debug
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
    public class Debug
    {
        public static void LogErrorFormat(Object context, string format, params object[] args) { throw new System.NotImplementedException(); }
        public static void LogErrorFormat(string format, params object[] args) { throw new System.NotImplementedException(); }
        public static void LogError(object message) { throw new System.NotImplementedException(); }
        public static void LogFormat(Object context, string format, params object[] args) { throw new System.NotImplementedException(); }
        public static void LogFormat(string format, params object[] args) { throw new System.NotImplementedException(); }
        public static void Log(object message, Object context) { throw new System.NotImplementedException(); }
        public static void Log(object message) { throw new System.NotImplementedException(); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { throw new System.NotImplementedException(); }
        public static void LogWarningFormat(string format, params object[] args) { throw new System.NotImplementedException(); }
        public static void LogWarning(object message) { throw new System.NotImplementedException(); }
    }
}
