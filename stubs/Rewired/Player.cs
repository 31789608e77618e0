// Stand-in for Rewired.Player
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
    public class Player
    {
        public Player.ControllerHelper controllers { get; }
        public int id { get; }
        public bool GetAnyButtonDown() { throw new System.NotImplementedException(); }
        public float GetAxisRaw(string actionName) { throw new System.NotImplementedException(); }
        public float GetAxisRawPrev(string actionName) { throw new System.NotImplementedException(); }
        public bool GetButton(string actionName) { throw new System.NotImplementedException(); }
        public bool GetButtonDown(string actionName) { throw new System.NotImplementedException(); }
        public bool GetButtonLongPressDown(string actionName) { throw new System.NotImplementedException(); }
        public bool GetButtonRepeating(string actionName) { throw new System.NotImplementedException(); }
        public bool GetButtonShortPressDown(string actionName) { throw new System.NotImplementedException(); }
        public bool GetButtonUp(string actionName) { throw new System.NotImplementedException(); }
        public bool GetNegativeButtonDown(string actionName) { throw new System.NotImplementedException(); }
        public bool GetNegativeButtonLongPressDown(string actionName) { throw new System.NotImplementedException(); }
        public bool GetNegativeButtonRepeating(string actionName) { throw new System.NotImplementedException(); }
        public sealed class ControllerHelper
        {
            public IEnumerable<Controller> Controllers { get; }
            public IList<CustomController> CustomControllers { get; }
            public bool hasKeyboard { get; set; }
            public bool hasMouse { get; set; }
            public int joystickCount { get; }
            public Keyboard Keyboard { get; }
            public Player.ControllerHelper.MapHelper maps { get; }
            public void AddController(Controller controller, bool removeFromOtherPlayers) { throw new System.NotImplementedException(); }
            public void ClearAllControllers() { throw new System.NotImplementedException(); }
            public bool ContainsController(Controller controller) { throw new System.NotImplementedException(); }
            public Controller GetLastActiveController() { throw new System.NotImplementedException(); }
            public sealed class MapHelper
            {
                public IEnumerable<ActionElementMap> ButtonMapsWithAction(ControllerType controllerType, int actionId, bool skipDisabledMaps) { throw new System.NotImplementedException(); }
                public ActionElementMap[] ElementMapsWithAction(int actionId, bool skipDisabledMaps) { throw new System.NotImplementedException(); }
                public int GetElementMapsWithAction(ControllerType controllerType, string actionName, bool skipDisabledMaps, List<ActionElementMap> results) { throw new System.NotImplementedException(); }
                public InputBehavior GetInputBehavior(int inputBehaviorId) { throw new System.NotImplementedException(); }
                public ControllerMap GetMap(Controller controller, int categoryId, int layoutId) { throw new System.NotImplementedException(); }
                public void SetMapsEnabled(bool state, ControllerType controllerType, int categoryId, int layoutId) { throw new System.NotImplementedException(); }
                public void SetMapsEnabled(bool state, int categoryId) { throw new System.NotImplementedException(); }
            }
        }
    }
}
