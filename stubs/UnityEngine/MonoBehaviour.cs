// Stand-in for UnityEngine.MonoBehaviour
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
    public class MonoBehaviour : UnityEngine.Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { throw new System.NotImplementedException(); }
        public Coroutine StartCoroutine(string methodName) { throw new System.NotImplementedException(); }
        public void StopAllCoroutines() { throw new System.NotImplementedException(); }
        public void StopCoroutine(Coroutine routine) { throw new System.NotImplementedException(); }
    }
}
