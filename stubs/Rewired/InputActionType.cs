// Stand-in for Rewired.InputActionType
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
    public enum InputActionType
    {
        Axis = 0,
        Button = 1,
    }
}
