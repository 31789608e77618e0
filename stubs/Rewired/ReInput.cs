// Stand-in for Rewired.ReInput
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// Entry point. The first use loads the input configuration, creates the controllers and players,
    /// and hooks the engine's early update, where custom controllers are fed and every player's
    /// actions are computed.
    /// </summary>
    public static class ReInput
    {
        internal const int SystemPlayerId = 9999999;

        private static bool initialized;
        private static ReInput.ControllerHelper controllerHelper;
        private static ReInput.MappingHelper mappingHelper;
        private static ReInput.PlayerHelper playerHelper;
        private static readonly ReInput.TimeHelper timeHelper = new ReInput.TimeHelper();
        private static readonly List<InputMapper> mappers = new List<InputMapper>();

        public static ReInput.ControllerHelper controllers
        {
            get
            {
                Initialize();
                return controllerHelper;
            }
        }

        public static ReInput.MappingHelper mapping
        {
            get
            {
                Initialize();
                return mappingHelper;
            }
        }

        public static ReInput.PlayerHelper players
        {
            get
            {
                Initialize();
                return playerHelper;
            }
        }

        public static ReInput.TimeHelper time => timeHelper;

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;
        public static event Action InputSourceUpdateEvent;

        /// <summary>
        /// Loads the configuration on first access, unlike Rewired, which is started by its Input
        /// Manager in the scene.
        /// </summary>
        private static void Initialize()
        {
            if (initialized)
                return;
            initialized = true;
            var userData = UserData.Load();
            mappingHelper = new ReInput.MappingHelper(userData);
            controllerHelper = new ReInput.ControllerHelper(userData);
            playerHelper = new ReInput.PlayerHelper(userData);
            Engine.EarlyUpdate += Update;
            Engine.OnReset += Reset;
        }

        private static void Update()
        {
            InputSourceUpdateEvent?.Invoke();
            var now = Time.unscaledTime;
            foreach (var controller in controllerHelper.Controllers)
                controller.UpdateState(now);
            foreach (var player in playerHelper.AllPlayers)
                player.UpdateActions(now);
            foreach (var mapper in mappers.ToArray())
                mapper.Poll(now);
        }

        private static void Reset()
        {
            Engine.EarlyUpdate -= Update;
            Engine.OnReset -= Reset;
            initialized = false;
            controllerHelper = null;
            mappingHelper = null;
            playerHelper = null;
            mappers.Clear();
            InputSourceUpdateEvent = null;
        }

        internal static void AddMapper(InputMapper mapper)
        {
            Initialize();
            if (!mappers.Contains(mapper))
                mappers.Add(mapper);
        }

        internal static void RemoveMapper(InputMapper mapper)
        {
            mappers.Remove(mapper);
        }

        public sealed class ControllerHelper
        {
            private readonly UserData userData;
            private readonly List<Controller> controllers = new List<Controller>();
            private readonly List<CustomController> customControllers = new List<CustomController>();
            internal readonly Keyboard keyboard = new Keyboard();

            internal ControllerHelper(UserData userData)
            {
                this.userData = userData;
                controllers.Add(keyboard);
                Controllers = controllers.AsReadOnly();
                CustomControllers = customControllers.AsReadOnly();
            }

            /// <summary>The keyboard, the joysticks the host has plugged in and the custom controllers.</summary>
            public IList<Controller> Controllers { get; }
            public IList<CustomController> CustomControllers { get; }

            /// <summary>Creates an unassigned controller from the custom controller definition with this id.</summary>
            public CustomController CreateCustomController(int sourceId, string tag)
            {
                var source = userData.customControllers.Find(c => c.id == sourceId);
                if (source == null)
                {
                    Debug.LogErrorFormat("Rewired: no custom controller definition with id {0}.", sourceId);
                    return null;
                }
                var controller = new CustomController(source, customControllers.Count, tag);
                customControllers.Add(controller);
                controllers.Add(controller);
                return controller;
            }

            public CustomController GetFirstCustomControllerWithSourceId(int sourceId)
            {
                return customControllers.Find(c => c.sourceControllerId == sourceId);
            }

            public CustomController GetFirstCustomControllerWithTag(string tag)
            {
                return customControllers.Find(c => c.tag == tag);
            }

            internal Joystick GetJoystick(int id)
            {
                return (Joystick)controllers.Find(c => c is Joystick && c.id == id);
            }

            internal Joystick Connect()
            {
                int id = 0;
                while (GetJoystick(id) != null)
                    id++;
                var joystick = new Joystick(id, "Gamepad " + (id + 1));
                controllers.Add(joystick);
                ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick));
                return joystick;
            }

            internal bool Disconnect(int id)
            {
                var joystick = GetJoystick(id);
                if (joystick == null)
                    return false;
                var args = new ControllerStatusChangedEventArgs(joystick);
                ControllerPreDisconnectEvent?.Invoke(args);
                foreach (var player in playerHelper.AllPlayers)
                    player.controllers.RemoveController(joystick);
                controllers.Remove(joystick);
                ControllerDisconnectedEvent?.Invoke(args);
                return true;
            }

            public bool IsControllerAssignedToPlayer(ControllerType controllerType, int controllerId, int playerId)
            {
                var controller = controllers.Find(c => c.type == controllerType && c.id == controllerId);
                var player = playerHelper.GetPlayer(playerId);
                return controller != null && player != null && player.controllers.ContainsController(controller);
            }
        }

        public sealed class MappingHelper
        {
            private readonly Dictionary<int, InputAction> actionsById = new Dictionary<int, InputAction>();
            private readonly Dictionary<string, InputAction> actionsByName = new Dictionary<string, InputAction>();

            internal MappingHelper(UserData userData)
            {
                foreach (var data in userData.actions)
                {
                    var action = new InputAction(data);
                    actionsById[action.id] = action;
                    actionsByName[action.name] = action;
                }
            }

            public InputAction GetAction(int actionId)
            {
                return actionsById.TryGetValue(actionId, out var action) ? action : null;
            }

            public InputAction GetAction(string actionName)
            {
                return actionsByName.TryGetValue(actionName, out var action) ? action : null;
            }
        }

        public sealed class PlayerHelper
        {
            private readonly List<Player> players = new List<Player>();
            private readonly List<Player> allPlayers = new List<Player>();
            private readonly Player systemPlayer;

            internal PlayerHelper(UserData userData)
            {
                foreach (var data in userData.players)
                {
                    var player = new Player(data, userData);
                    if (data.id == SystemPlayerId)
                        systemPlayer = player;
                    else
                        players.Add(player);
                }
                allPlayers.AddRange(players);
                allPlayers.Add(systemPlayer);
                Players = players.AsReadOnly();
                AllPlayers = allPlayers.AsReadOnly();
            }

            /// <summary>Every player and the System player.</summary>
            public IList<Player> AllPlayers { get; }
            /// <summary>The players without the System player.</summary>
            public IList<Player> Players { get; }

            public Player GetPlayer(int playerId)
            {
                return allPlayers.Find(p => p.id == playerId);
            }

            public IList<Player> GetPlayers()
            {
                return Players;
            }

            public Player GetSystemPlayer()
            {
                return systemPlayer;
            }
        }

        public sealed class TimeHelper
        {
            public float unscaledTime => Time.unscaledTime;
        }
    }
}
