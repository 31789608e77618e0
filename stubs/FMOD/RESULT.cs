// Stand-in for FMOD.RESULT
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
    public enum RESULT
    {
        OK = 0,
        ERR_INVALID_HANDLE = 30,
    }
}
