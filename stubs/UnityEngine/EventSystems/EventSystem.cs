// Stand-in for UnityEngine.EventSystems.EventSystem
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>Keeps the selection and, each frame, turns arrow keys into Move and Return/Space into Submit
    /// for the selected object (the standalone input module's part).</summary>
    public class EventSystem : UnityEngine.EventSystems.UIBehaviour
    {
        // The front one is current; the last enabled goes to the front.
        private static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

        private GameObject selected;
        private bool selecting;

        public static EventSystem current
        {
            get => enabledSystems.Count > 0 ? enabledSystems[0] : null;
            // Setting a system that is not enabled is ignored silently here, while Unity logs an
            // error.
            set
            {
                if (enabledSystems.Remove(value))
                {
                    enabledSystems.Insert(0, value);
                }
            }
        }

        public GameObject currentSelectedGameObject => selected;

        public bool alreadySelecting => selecting;

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            selecting = true;
            try
            {
                if (selected == this.selected)
                {
                    return;
                }
                Send<IDeselectHandler>(this.selected, h => h.OnDeselect(pointer));
                this.selected = selected;
                Send<ISelectHandler>(selected, h => h.OnSelect(pointer));
            }
            finally
            {
                selecting = false;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Puts the newest enabled system in front, so it becomes current; Unity appends it, so
            // the earliest stays current.
            enabledSystems.Insert(0, this);
        }

        protected override void OnDisable()
        {
            enabledSystems.Remove(this);
            base.OnDisable();
        }

        protected virtual void Update()
        {
            if (current != this)
            {
                return;
            }
            // Reads arrow keys once per press, without repeat; Unity's standalone module reads the
            // Horizontal and Vertical axes and repeats while held.
            MoveDirection direction = Input.GetKeyDown(KeyCode.LeftArrow) ? MoveDirection.Left
                : Input.GetKeyDown(KeyCode.RightArrow) ? MoveDirection.Right
                : Input.GetKeyDown(KeyCode.UpArrow) ? MoveDirection.Up
                : Input.GetKeyDown(KeyCode.DownArrow) ? MoveDirection.Down
                : MoveDirection.None;
            bool used = false;
            if (direction != MoveDirection.None)
            {
                var axisData = new AxisEventData(this) { moveDir = direction };
                Send<IMoveHandler>(selected, h => h.OnMove(axisData));
                used = axisData.used;
            }
            // Unity's module reads its Submit button instead of fixed keys.
            if (!used && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space)))
            {
                var data = new BaseEventData(this);
                Send<ISubmitHandler>(selected, h => h.OnSubmit(data));
            }
        }

        /// <summary>Calls every handler of type T on the object whose component is active and enabled;
        /// an exception in one is logged and the others still run.</summary>
        internal static void Send<T>(GameObject target, Action<T> call)
        {
            if (target == null)
            {
                return;
            }
            var handlers = new List<T>();
            target.GetComponents(handlers);
            foreach (T handler in handlers)
            {
                if (handler is Behaviour behaviour && !behaviour.isActiveAndEnabled)
                {
                    continue;
                }
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }
    }
}
