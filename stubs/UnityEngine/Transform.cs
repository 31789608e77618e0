// Stand-in for UnityEngine.Transform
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
    public class Transform : UnityEngine.Component, System.Collections.IEnumerable
    {
        public int childCount { get; }
        public Vector3 forward { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; }
        public Vector3 localScale { get; set; }
        public Transform parent { get; set; }
        public Vector3 position { get; set; }
        public Transform Find(string n) { throw new System.NotImplementedException(); }
        public Transform GetChild(int index) { throw new System.NotImplementedException(); }
        public IEnumerator GetEnumerator() { throw new System.NotImplementedException(); }
        public int GetSiblingIndex() { throw new System.NotImplementedException(); }
        public void LookAt(Transform target) { throw new System.NotImplementedException(); }
        public void RotateAround(Vector3 point, Vector3 axis, float angle) { throw new System.NotImplementedException(); }
        public void SetParent(Transform parent, bool worldPositionStays) { throw new System.NotImplementedException(); }
        public void SetParent(Transform parent) { throw new System.NotImplementedException(); }
    }
}
