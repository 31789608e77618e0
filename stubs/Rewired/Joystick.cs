// Stand-in for Rewired.Joystick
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
    public class Joystick : Rewired.ControllerWithAxes
    {
    }
}
