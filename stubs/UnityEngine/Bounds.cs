// Stand-in for UnityEngine.Bounds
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
    public struct Bounds
    {
        public Vector3 center { get => throw new System.NotImplementedException(); set => throw new System.NotImplementedException(); }
        public Vector3 extents { get => throw new System.NotImplementedException(); set => throw new System.NotImplementedException(); }
        public Vector3 size { get => throw new System.NotImplementedException(); set => throw new System.NotImplementedException(); }
        public bool Contains(Vector3 point) { throw new System.NotImplementedException(); }
    }
}
