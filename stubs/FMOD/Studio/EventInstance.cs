// Stand-in for FMOD.Studio.EventInstance
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using FMOD;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;

namespace FMOD.Studio
{
    public struct EventInstance
    {
        public RESULT release() { throw new System.NotImplementedException(); }
        public RESULT set3DAttributes(ATTRIBUTES_3D attributes) { throw new System.NotImplementedException(); }
        public RESULT setParameterValue(string name, float value) { throw new System.NotImplementedException(); }
        public RESULT start() { throw new System.NotImplementedException(); }
        public RESULT stop(STOP_MODE mode) { throw new System.NotImplementedException(); }
    }
}
