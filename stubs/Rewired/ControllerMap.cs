// Stand-in for Rewired.ControllerMap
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
    public class ControllerMap
    {
        public Controller controller { get; }
    }
}
