// Stand-in for FMOD.VECTOR
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using FMOD;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;

namespace FMOD
{
    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }
}
