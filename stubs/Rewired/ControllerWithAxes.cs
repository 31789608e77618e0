// Stand-in for Rewired.ControllerWithAxes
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
    public abstract class ControllerWithAxes : Rewired.Controller
    {
        private protected ControllerWithAxes(ControllerType type, int id, string name, string[] axisNames, string[] buttonNames)
            : base(type, id, name, axisNames, buttonNames)
        {
        }
    }
}
