// Stand-in for FMODUnity.RuntimeManager
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using FMOD;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;

namespace FMODUnity
{
    public class RuntimeManager : UnityEngine.MonoBehaviour
    {
        public static EventInstance CreateInstance(string path) { throw new System.NotImplementedException(); }
        public static bool HasBankLoaded(string loadedBank) { throw new System.NotImplementedException(); }
        public static void LoadBank(string bankName, bool loadSamples = false) { throw new System.NotImplementedException(); }
    }
}
