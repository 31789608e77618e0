// Stand-in for UnityEngine.Rect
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
    public struct Rect
    {
        public float height { get => throw new System.NotImplementedException(); set => throw new System.NotImplementedException(); }
        public float width { get => throw new System.NotImplementedException(); set => throw new System.NotImplementedException(); }
        public float x { get => throw new System.NotImplementedException(); set => throw new System.NotImplementedException(); }
    }
}
