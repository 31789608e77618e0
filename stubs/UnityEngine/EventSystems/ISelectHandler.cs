// Stand-in for UnityEngine.EventSystems.ISelectHandler
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Declares OnSelect but, unlike Unity's, does not extend IEventSystemHandler.
    /// </summary>
    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }
}
