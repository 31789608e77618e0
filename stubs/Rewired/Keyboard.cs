// Stand-in for Rewired.Keyboard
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
    public sealed class Keyboard : Rewired.Controller
    {
    }
}
