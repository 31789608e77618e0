// Stand-in for UnityEngine.EventSystems.IMoveHandler
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Declares OnMove but, unlike Unity's, does not extend IEventSystemHandler.
    /// </summary>
    public interface IMoveHandler
    {
        void OnMove(AxisEventData eventData);
    }
}
