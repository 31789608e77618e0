// Stand-in for Rewired.Controller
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
    public abstract class Controller
    {
        public int id { get; }
        public bool isConnected { get; }
        public string name { get; }
        public string tag { get; set; }
        public ControllerType type { get; }
        public bool GetAnyButton() { throw new System.NotImplementedException(); }
        public bool GetAnyButtonDown() { throw new System.NotImplementedException(); }
        public bool GetButtonDown(int index) { throw new System.NotImplementedException(); }
        public float GetLastTimeAnyElementChanged() { throw new System.NotImplementedException(); }
    }
}
