// Stand-in for Rewired.InputMapper
using System;
using System.Collections.Generic;

namespace Rewired
{
    /// <summary>
    /// Listens for the next button pressed on the context map's controller and binds it to the
    /// context's action; it stops after one mapping or when the timeout runs out.
    /// </summary>
    public sealed class InputMapper
    {
        private float startTime;
        private bool awaitingResponse;

        public InputMapper() { }
        public InputMapper.Context mappingContext { get; private set; }
        public InputMapper.Options options { get; set; } = new InputMapper.Options { timeout = 5f };
        public event Action<InputMapper.ConflictFoundEventData> ConflictFoundEvent;
        public event Action<InputMapper.InputMappedEventData> InputMappedEvent;

        public void RemoveAllEventListeners()
        {
            ConflictFoundEvent = null;
            InputMappedEvent = null;
        }

        public bool Start(InputMapper.Context mappingContext)
        {
            Stop();
            if (mappingContext?.controllerMap == null)
                return false;
            this.mappingContext = mappingContext;
            startTime = ReInput.time.unscaledTime;
            ReInput.AddMapper(this);
            return true;
        }

        public void Stop()
        {
            mappingContext = null;
            awaitingResponse = false;
            ReInput.RemoveMapper(this);
        }

        /// <summary>
        /// Only a newly pressed button is captured, while Rewired's mapper can also capture axes,
        /// so the mouse-axis options have no effect in this stub.
        /// </summary>
        internal void Poll(float now)
        {
            if (awaitingResponse)
                return;
            if (options.timeout > 0f && now - startTime >= options.timeout)
            {
                Stop();
                return;
            }
            var context = mappingContext;
            var map = context.controllerMap;
            var button = map.controller.FirstButtonDown();
            if (button < 0)
                return;

            // Conflicts are looked for only in this one map, and checkForConflictsWithSystemPlayer
            // is never consulted, though Rewired uses it to check the System player's maps as
            // well.
            var conflicts = map.elementMaps.FindAll(m => !m.isAxis && m.elementIndex == button && m != context.actionElementMapToReplace);
            if (conflicts.Count == 0 || ConflictFoundEvent == null)
            {
                Map(context, button, conflicts);
                return;
            }
            // The handler answers through the callback, now or in a later frame.
            awaitingResponse = true;
            ConflictFoundEvent(new InputMapper.ConflictFoundEventData(response =>
            {
                if (mappingContext != context)
                    return;
                if (response == InputMapper.ConflictResponse.Replace)
                    Map(context, button, conflicts);
                else
                    Stop();
            }));
        }

        private void Map(InputMapper.Context context, int button, List<ActionElementMap> conflicts)
        {
            var map = context.controllerMap;
            map.elementMaps.RemoveAll(m => conflicts.Contains(m) || m == context.actionElementMapToReplace);
            var pole = context.actionRange == AxisRange.Negative ? Pole.Negative : Pole.Positive;
            map.elementMaps.Add(new ActionElementMap(map, context.actionId, pole, false, button));
            Stop();
            InputMappedEvent?.Invoke(new InputMapper.InputMappedEventData());
        }

        public sealed class ConflictFoundEventData : Rewired.InputMapper.EventData
        {
            internal ConflictFoundEventData(Action<InputMapper.ConflictResponse> responseCallback)
            {
                this.responseCallback = responseCallback;
            }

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
            public string actionName => ReInput.mapping.GetAction(actionId)?.name;
            public AxisRange actionRange { get; set; }
            public ControllerMap controllerMap { get; set; }
        }
        public abstract class EventData
        {
        }
        /// <summary>
        /// Empty here, while Rewired's carries details such as the new ActionElementMap.
        /// </summary>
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
