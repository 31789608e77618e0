// Stand-in for Rewired.Player
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    /// <summary>One player's actions, computed each frame from the enabled maps of the controllers assigned to it.</summary>
    public class Player
    {
        private readonly Dictionary<int, ActionState> states = new Dictionary<int, ActionState>();

        internal Player(UserData.PlayerData data, UserData userData)
        {
            id = data.id;
            controllers = new ControllerHelper(this, data, userData);
            foreach (var action in userData.actions)
                states[action.id] = new ActionState(controllers.maps.GetInputBehavior(action.behavior));
        }

        public Player.ControllerHelper controllers { get; }
        public int id { get; }

        internal void UpdateActions(float now)
        {
            foreach (var state in states.Values)
                state.sum = 0f;
            foreach (var map in controllers.maps.all)
            {
                if (!map.enabled || !controllers.ContainsController(map.controller))
                    continue;
                foreach (var elementMap in map.elementMaps)
                {
                    var state = states[elementMap.actionId];
                    var value = elementMap.Value();
                    if (elementMap.isAxis && map.controller is Joystick)
                        value *= state.behavior.joystickAxisSensitivity;
                    state.sum += value;
                }
            }
            foreach (var state in states.Values)
                state.Update(now);
        }

        private ActionState State(string actionName)
        {
            var action = ReInput.mapping.GetAction(actionName);
            if (action == null)
            {
                Debug.LogErrorFormat("Rewired: the action \"{0}\" does not exist.", actionName);
                return ActionState.None;
            }
            return states[action.id];
        }

        public bool GetAnyButtonDown()
        {
            return states.Values.Any(s => s.AnyButtonDown);
        }

        public float GetAxisRaw(string actionName) => State(actionName).value;
        public float GetAxisRawPrev(string actionName) => State(actionName).prevValue;
        public bool GetButton(string actionName) => State(actionName).positive.held;
        public bool GetButtonDown(string actionName) => State(actionName).positive.Down;
        public bool GetButtonLongPressDown(string actionName) => State(actionName).positive.longPressDown;
        public bool GetButtonRepeating(string actionName) => State(actionName).positive.repeating;
        public bool GetButtonShortPressDown(string actionName) => State(actionName).positive.shortPressDown;
        public bool GetButtonUp(string actionName) => State(actionName).positive.Up;
        public bool GetNegativeButtonDown(string actionName) => State(actionName).negative.Down;
        public bool GetNegativeButtonLongPressDown(string actionName) => State(actionName).negative.longPressDown;
        public bool GetNegativeButtonRepeating(string actionName) => State(actionName).negative.repeating;

        public sealed class ControllerHelper
        {
            private readonly Player player;
            private readonly UserData.PlayerData data;
            private readonly UserData userData;
            private readonly List<Joystick> joysticks = new List<Joystick>();
            private readonly List<CustomController> customControllers = new List<CustomController>();

            internal ControllerHelper(Player player, UserData.PlayerData data, UserData userData)
            {
                this.player = player;
                this.data = data;
                this.userData = userData;
                CustomControllers = customControllers.AsReadOnly();
                maps = new MapHelper(this, userData);
                // Keyboard maps stay loaded; hasKeyboard decides whether the keyboard feeds them.
                maps.Load(ReInput.controllers.keyboard, data.keyboardMaps, userData.keyboardMaps);
                hasKeyboard = data.keyboard;
                foreach (var start in data.customControllers)
                    AddController(ReInput.controllers.CreateCustomController(start.controller, start.tag), false);
            }

            public IEnumerable<Controller> Controllers
            {
                get
                {
                    if (hasKeyboard)
                        yield return ReInput.controllers.keyboard;
                    foreach (var joystick in joysticks)
                        yield return joystick;
                    foreach (var customController in customControllers)
                        yield return customController;
                }
            }

            public IList<CustomController> CustomControllers { get; }
            public bool hasKeyboard { get; set; }
            /// <summary>
            /// Only stored: this stub has no mouse controller, so setting it assigns or feeds
            /// nothing, unlike Rewired, where setting it to true assigns the mouse to the player
            /// and setting it to false unassigns it.
            /// </summary>
            public bool hasMouse { get; set; }
            public int joystickCount => joysticks.Count;
            public Keyboard Keyboard => hasKeyboard ? ReInput.controllers.keyboard : null;
            public Player.ControllerHelper.MapHelper maps { get; }

            /// <summary>Assigns the controller and loads this player's default maps for it; the System player keeps its controllers.</summary>
            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (removeFromOtherPlayers)
                {
                    foreach (var other in ReInput.players.Players)
                    {
                        if (other != player)
                            other.controllers.RemoveController(controller);
                    }
                }
                if (ContainsController(controller))
                    return;
                switch (controller)
                {
                    case Keyboard _:
                        hasKeyboard = true;
                        break;
                    case Joystick joystick:
                        joysticks.Add(joystick);
                        maps.Load(joystick, data.joystickMaps, userData.joystickMaps);
                        break;
                    case CustomController customController:
                        customControllers.Add(customController);
                        maps.Load(customController, data.customControllerMaps, userData.customControllerMaps.FindAll(m => m.controller == customController.sourceControllerId));
                        break;
                }
            }

            internal void RemoveController(Controller controller)
            {
                if (controller is Keyboard)
                    hasKeyboard = false;
                else if (controller is Joystick joystick)
                    joysticks.Remove(joystick);
                else if (controller is CustomController customController)
                    customControllers.Remove(customController);
                if (!(controller is Keyboard))
                    maps.all.RemoveAll(m => m.controller == controller);
            }

            public void ClearAllControllers()
            {
                hasKeyboard = false;
                maps.all.RemoveAll(m => !(m.controller is Keyboard));
                joysticks.Clear();
                customControllers.Clear();
            }

            public bool ContainsController(Controller controller)
            {
                switch (controller)
                {
                    case Keyboard _:
                        return hasKeyboard;
                    case Joystick joystick:
                        return joysticks.Contains(joystick);
                    case CustomController customController:
                        return customControllers.Contains(customController);
                }
                return false;
            }

            /// <summary>The assigned controller whose elements changed most recently, or null if none has been used.</summary>
            public Controller GetLastActiveController()
            {
                Controller last = null;
                foreach (var controller in Controllers)
                {
                    if (controller.HasChanged && (last == null || controller.GetLastTimeAnyElementChanged() > last.GetLastTimeAnyElementChanged()))
                        last = controller;
                }
                return last;
            }

            public sealed class MapHelper
            {
                private readonly ControllerHelper owner;
                private readonly Dictionary<int, InputBehavior> behaviors = new Dictionary<int, InputBehavior>();
                internal readonly List<ControllerMap> all = new List<ControllerMap>();

                internal MapHelper(ControllerHelper owner, UserData userData)
                {
                    this.owner = owner;
                    foreach (var behavior in userData.inputBehaviors)
                        behaviors[behavior.id] = new InputBehavior(behavior);
                }

                /// <summary>Creates the player's default maps (category, layout, start state) that exist for this controller.</summary>
                internal void Load(Controller controller, List<UserData.MapRef> defaults, List<UserData.MapData> definitions)
                {
                    foreach (var entry in defaults)
                    {
                        var definition = definitions.Find(m => m.category == entry.category && m.layout == entry.layout);
                        if (definition != null)
                            all.Add(new ControllerMap(controller, definition, entry.enabled));
                    }
                }

                private IEnumerable<ActionElementMap> ElementMaps(ControllerType? controllerType, int actionId, bool skipDisabledMaps)
                {
                    foreach (var map in all)
                    {
                        if ((controllerType.HasValue && map.controller.type != controllerType.Value) || (skipDisabledMaps && !map.enabled) || !owner.ContainsController(map.controller))
                            continue;
                        foreach (var elementMap in map.elementMaps)
                        {
                            if (elementMap.actionId == actionId)
                                yield return elementMap;
                        }
                    }
                }

                public IEnumerable<ActionElementMap> ButtonMapsWithAction(ControllerType controllerType, int actionId, bool skipDisabledMaps)
                {
                    return ElementMaps(controllerType, actionId, skipDisabledMaps).Where(m => !m.isAxis);
                }

                public ActionElementMap[] ElementMapsWithAction(int actionId, bool skipDisabledMaps)
                {
                    return ElementMaps(null, actionId, skipDisabledMaps).ToArray();
                }

                /// <summary>Clears results, fills it with the matches and returns their count.</summary>
                public int GetElementMapsWithAction(ControllerType controllerType, string actionName, bool skipDisabledMaps, List<ActionElementMap> results)
                {
                    results.Clear();
                    var action = ReInput.mapping.GetAction(actionName);
                    if (action != null)
                        results.AddRange(ElementMaps(controllerType, action.id, skipDisabledMaps));
                    return results.Count;
                }

                public InputBehavior GetInputBehavior(int inputBehaviorId)
                {
                    return behaviors.TryGetValue(inputBehaviorId, out var behavior) ? behavior : null;
                }

                public ControllerMap GetMap(Controller controller, int categoryId, int layoutId)
                {
                    return all.Find(m => m.controller == controller && m.categoryId == categoryId && m.layoutId == layoutId);
                }

                public void SetMapsEnabled(bool state, ControllerType controllerType, int categoryId, int layoutId)
                {
                    foreach (var map in all)
                    {
                        if (map.controller.type == controllerType && map.categoryId == categoryId && map.layoutId == layoutId)
                            map.enabled = state;
                    }
                }

                public void SetMapsEnabled(bool state, int categoryId)
                {
                    foreach (var map in all)
                    {
                        if (map.categoryId == categoryId)
                            map.enabled = state;
                    }
                }
            }
        }
    }
}
