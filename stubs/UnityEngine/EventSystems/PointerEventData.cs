// Stand-in for UnityEngine.EventSystems.PointerEventData
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Holds no pointer data; Unity's version carries position, button and more.
    /// </summary>
    public class PointerEventData : UnityEngine.EventSystems.BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
}
