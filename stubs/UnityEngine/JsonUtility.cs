// Stand-in for UnityEngine.JsonUtility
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
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { throw new System.NotImplementedException(); }
        public static string ToJson(object obj) { throw new System.NotImplementedException(); }
    }
}
