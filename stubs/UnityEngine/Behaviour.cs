// Stand-in for UnityEngine.Behaviour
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
    public class Behaviour : UnityEngine.Component
    {
        public bool enabled { get; set; }
        public bool isActiveAndEnabled { get; }
    }
}
