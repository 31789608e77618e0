// Stand-in for UnityEngine.EventSystems.BaseEventData
namespace UnityEngine.EventSystems
{
    public class BaseEventData : UnityEngine.EventSystems.AbstractEventData
    {
        private readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }

        /// <summary>The event system's selection; setting it selects through that event system.</summary>
        public GameObject selectedObject
        {
            get => eventSystem.currentSelectedGameObject;
            set => eventSystem.SetSelectedGameObject(value, this);
        }
    }
}
