// Stand-in for Rewired.ControllerType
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
    public enum ControllerType
    {
        Joystick = 2,
        Keyboard = 0,
        Mouse = 1,
        Custom = 20,
    }
}
