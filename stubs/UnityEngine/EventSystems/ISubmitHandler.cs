// Stand-in for UnityEngine.EventSystems.ISubmitHandler
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Declares OnSubmit but, unlike Unity's, does not extend IEventSystemHandler.
    /// </summary>
    public interface ISubmitHandler
    {
        void OnSubmit(BaseEventData eventData);
    }
}
