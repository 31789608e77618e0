// Stand-in for UnityEngine.Events.UnityEvent<T0>
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEvent<T0> : UnityEngine.Events.UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        /// <summary>
        /// Unlike Unity, no persistent Inspector listeners run here.
        /// </summary>
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls())
            {
                call(arg0);
            }
        }

        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
    }
}
