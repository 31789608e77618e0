// Stand-in for UnityEngine.Events.UnityEvent
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEngine.Events.UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }

        /// <summary>
        /// Unlike Unity, no persistent Inspector listeners run here.
        /// </summary>
        public void Invoke()
        {
            foreach (UnityAction call in Calls())
            {
                call();
            }
        }

        public void RemoveListener(UnityAction call) { RemoveCall(call); }
    }
}
