// Stand-in for Rewired.InputMapper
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
    public sealed class InputMapper
    {
        public InputMapper() { }
        public InputMapper.Context mappingContext { get; }
        public InputMapper.Options options { get; set; }
        public event Action<InputMapper.ConflictFoundEventData> ConflictFoundEvent;
        public event Action<InputMapper.InputMappedEventData> InputMappedEvent;
        public void RemoveAllEventListeners() { throw new System.NotImplementedException(); }
        public bool Start(InputMapper.Context mappingContext) { throw new System.NotImplementedException(); }
        public void Stop() { throw new System.NotImplementedException(); }
        public sealed class ConflictFoundEventData : Rewired.InputMapper.EventData
        {
            public Action<InputMapper.ConflictResponse> responseCallback { get; }
        }
        public enum ConflictResponse
        {
            Replace = 1,
        }
        public sealed class Context
        {
            public Context() { }
            public ActionElementMap actionElementMapToReplace { get; set; }
            public int actionId { get; set; }
            public string actionName { get; }
            public AxisRange actionRange { get; set; }
            public ControllerMap controllerMap { get; set; }
        }
        public abstract class EventData
        {
        }
        public sealed class InputMappedEventData : Rewired.InputMapper.EventData
        {
        }
        public sealed class Options
        {
            public bool checkForConflictsWithSystemPlayer { get; set; }
            public bool ignoreMouseXAxis { get; set; }
            public bool ignoreMouseYAxis { get; set; }
            public float timeout { get; set; }
        }
    }
}
