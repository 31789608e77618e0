// Stand-in for Rewired.Data.Mapping.HardwareJoystickMap
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rewired;
using Rewired.Data.Mapping;
using UnityEngine;
using UnityEngine.Events;

namespace Rewired.Data.Mapping
{
    /// <summary>A joystick definition asset; the game reads the name of the controller it describes.</summary>
    public class HardwareJoystickMap : UnityEngine.ScriptableObject
    {
        [SerializeField]
        private string controllerName;

        public string ControllerName => controllerName;
    }
}
