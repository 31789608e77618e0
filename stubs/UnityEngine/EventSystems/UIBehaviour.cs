// Stand-in for UnityEngine.EventSystems.UIBehaviour
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components: the engine's messages as overridable methods.</summary>
    public abstract class UIBehaviour : UnityEngine.MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}
