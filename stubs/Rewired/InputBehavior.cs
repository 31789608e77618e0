// Stand-in for Rewired.InputBehavior
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rewired;
using Rewired.Data.Mapping;
using UnityEngine;
using UnityEngine.Events;

namespace Rewired
{
    public class InputBehavior
    {
        public float joystickAxisSensitivity { get; set; }
    }
}
