// Stand-in for UnityEngine.AnimationCurve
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
    public class AnimationCurve
    {
        public AnimationCurve() { }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) { throw new System.NotImplementedException(); }
        public float Evaluate(float time) { throw new System.NotImplementedException(); }
    }
}
