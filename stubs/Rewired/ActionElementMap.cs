// Stand-in for Rewired.ActionElementMap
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
    public class ActionElementMap
    {
        public string actionDescriptiveName { get; }
        public int actionId { get; }
        public Pole axisContribution { get; }
        public ControllerMap controllerMap { get; }
        public int elementIdentifierId { get; }
        public string elementIdentifierName { get; }
        public KeyCode keyCode { get; }
        public ModifierKey modifierKey1 { get; }
        public ModifierKey modifierKey2 { get; }
        public ModifierKey modifierKey3 { get; }
    }
}
