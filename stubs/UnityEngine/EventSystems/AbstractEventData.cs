// Stand-in for UnityEngine.EventSystems.AbstractEventData
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
        /// <summary>A handler that consumed the event sets this, so the event system sends nothing further for it.</summary>
        public virtual bool used { get; private set; }

        public virtual void Use() { used = true; }
    }
}
