// Stand-in for Rewired.ControllerStatusChangedEventArgs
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
    public sealed class ControllerStatusChangedEventArgs : System.EventArgs
    {
        public Controller controller { get; }
        public ControllerType controllerType { get; }
        public string name { get; }
    }
}
