// Stand-in for UnityEngine.Events.UnityEventBase
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>Holds the runtime listeners; they are not serialized, so a cloned object starts with none.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private List<Delegate> listeners;

        private protected void AddCall(Delegate call)
        {
            (listeners ??= new List<Delegate>()).Add(call);
        }

        private protected void RemoveCall(Delegate call)
        {
            listeners?.RemoveAll(d => d.Equals(call));
        }

        /// <summary>A snapshot, so a listener added during Invoke runs from the next Invoke on.</summary>
        private protected Delegate[] Calls()
        {
            return listeners == null ? Array.Empty<Delegate>() : listeners.ToArray();
        }
    }
}
