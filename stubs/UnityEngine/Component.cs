// Stand-in for UnityEngine.Component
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
    public class Component : UnityEngine.Object
    {
        public GameObject gameObject { get; }
        public Transform transform { get; }
        public T GetComponentInChildren<T>() { throw new System.NotImplementedException(); }
        public T GetComponentInParent<T>() { throw new System.NotImplementedException(); }
        public T[] GetComponentsInChildren<T>() { throw new System.NotImplementedException(); }
        public T[] GetComponents<T>() { throw new System.NotImplementedException(); }
        public void GetComponents<T>(List<T> results) { throw new System.NotImplementedException(); }
        public T GetComponent<T>() { throw new System.NotImplementedException(); }
    }
}
