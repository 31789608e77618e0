// Stand-in for UnityEngine.EventSystems.IDeselectHandler
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Declares OnDeselect but, unlike Unity's, does not extend IEventSystemHandler.
    /// </summary>
    public interface IDeselectHandler
    {
        void OnDeselect(BaseEventData eventData);
    }
}
