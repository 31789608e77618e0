// Stand-in for UnityEngine.SceneManagement.Scene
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

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get => throw new System.NotImplementedException(); }
        public string path { get => throw new System.NotImplementedException(); }
    }
}
