// Stand-in for Rewired.ReInput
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
    public static class ReInput
    {
        public static ReInput.ControllerHelper controllers { get; }
        public static ReInput.MappingHelper mapping { get; }
        public static ReInput.PlayerHelper players { get; }
        public static ReInput.TimeHelper time { get; }
        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;
        public static event Action InputSourceUpdateEvent;
        public sealed class ControllerHelper
        {
            public IList<Controller> Controllers { get; }
            public IList<CustomController> CustomControllers { get; }
            public CustomController CreateCustomController(int sourceId, string tag) { throw new System.NotImplementedException(); }
            public CustomController GetFirstCustomControllerWithSourceId(int sourceId) { throw new System.NotImplementedException(); }
            public CustomController GetFirstCustomControllerWithTag(string tag) { throw new System.NotImplementedException(); }
            public bool IsControllerAssignedToPlayer(ControllerType controllerType, int controllerId, int playerId) { throw new System.NotImplementedException(); }
        }
        public sealed class MappingHelper
        {
            public InputAction GetAction(int actionId) { throw new System.NotImplementedException(); }
            public InputAction GetAction(string actionName) { throw new System.NotImplementedException(); }
        }
        public sealed class PlayerHelper
        {
            public IList<Player> AllPlayers { get; }
            public IList<Player> Players { get; }
            public Player GetPlayer(int playerId) { throw new System.NotImplementedException(); }
            public IList<Player> GetPlayers() { throw new System.NotImplementedException(); }
            public Player GetSystemPlayer() { throw new System.NotImplementedException(); }
        }
        public sealed class TimeHelper
        {
            public float unscaledTime { get; }
        }
    }
}
