// Stand-in for FMOD.ATTRIBUTES_3D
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
    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
    }
}
