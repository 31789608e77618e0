// Stand-in for Rewired.CustomController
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
    public sealed class CustomController : Rewired.ControllerWithAxes
    {
        public void SetAxisValue(int index, float value) { throw new System.NotImplementedException(); }
        public void SetButtonValue(int index, bool value) { throw new System.NotImplementedException(); }
    }
}
