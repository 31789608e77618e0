// Stand-in for UnityEngine.Resources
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
    public class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { throw new System.NotImplementedException(); }
        public static T[] LoadAll<T>(string path) where T : Object { throw new System.NotImplementedException(); }
        public static Object Load(string path) { throw new System.NotImplementedException(); }
        public static T Load<T>(string path) where T : Object { throw new System.NotImplementedException(); }
    }
}
