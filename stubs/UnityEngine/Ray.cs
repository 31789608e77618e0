// Stand-in for UnityEngine.Ray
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
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { }
        public Vector3 direction { get => throw new System.NotImplementedException(); set => throw new System.NotImplementedException(); }
        public Vector3 origin { get => throw new System.NotImplementedException(); set => throw new System.NotImplementedException(); }
    }
}
