// Stand-in for FMODUnity.EventRefAttribute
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
    public class EventRefAttribute : UnityEngine.PropertyAttribute
    {
        public EventRefAttribute() { }
    }
}
