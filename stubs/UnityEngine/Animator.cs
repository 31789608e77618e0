// Stand-in for UnityEngine.Animator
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
    public class Animator : UnityEngine.Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; }
        public void Play(string stateName, int layer, float normalizedTime) { throw new System.NotImplementedException(); }
        public void SetBool(string name, bool value) { throw new System.NotImplementedException(); }
        public void SetFloat(string name, float value) { throw new System.NotImplementedException(); }
        public void SetTrigger(string name) { throw new System.NotImplementedException(); }
    }
}
