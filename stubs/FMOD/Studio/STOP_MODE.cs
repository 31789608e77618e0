// Stand-in for FMOD.Studio.STOP_MODE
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
    public enum STOP_MODE
    {
        ALLOWFADEOUT = 0,
        IMMEDIATE = 1,
    }
}
