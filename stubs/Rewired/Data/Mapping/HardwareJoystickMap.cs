// Stand-in for Rewired.Data.Mapping.HardwareJoystickMap
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rewired;
using Rewired.Data.Mapping;
using UnityEngine;
using UnityEngine.Events;

namespace Rewired.Data.Mapping
{
    public class HardwareJoystickMap : UnityEngine.ScriptableObject
    {
        public string ControllerName { get; }
    }
}
