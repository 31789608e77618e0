// Stand-in for UnityEngine.GameObject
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
    public sealed class GameObject : UnityEngine.Object
    {
        public GameObject() { }
        public GameObject(string name) { }
        public bool activeInHierarchy { get; }
        public bool activeSelf { get; }
        public string tag { get; set; }
        public GameObject gameObject { get; }
        public Transform transform { get; }
        public static GameObject FindGameObjectWithTag(string tag) { throw new System.NotImplementedException(); }
        public static GameObject Find(string name) { throw new System.NotImplementedException(); }
        public T AddComponent<T>() where T : Component { throw new System.NotImplementedException(); }
        public Component AddComponent(Type componentType) { throw new System.NotImplementedException(); }
        public bool CompareTag(string tag) { throw new System.NotImplementedException(); }
        public T GetComponentInChildren<T>() { throw new System.NotImplementedException(); }
        public T[] GetComponentsInChildren<T>() { throw new System.NotImplementedException(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { throw new System.NotImplementedException(); }
        public void GetComponentsInChildren<T>(List<T> results) { throw new System.NotImplementedException(); }
        public T[] GetComponents<T>() { throw new System.NotImplementedException(); }
        public void GetComponents<T>(List<T> results) { throw new System.NotImplementedException(); }
        public T GetComponent<T>() { throw new System.NotImplementedException(); }
        public void SetActive(bool value) { throw new System.NotImplementedException(); }
    }
}
