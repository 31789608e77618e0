// Stand-in for Rewired.InputAction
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
    public class InputAction
    {
        public string descriptiveName { get; }
        public int id { get; }
        public string negativeDescriptiveName { get; }
        public string positiveDescriptiveName { get; }
        public InputActionType type { get; }
    }
}
