// Stand-in for UnityEngine.UI.ScrollRect
namespace UnityEngine.UI
{
    /// <summary>Holds the scroll values; nothing is laid out or drawn.</summary>
    public class ScrollRect : UnityEngine.EventSystems.UIBehaviour
    {
        [SerializeField]
        private RectTransform m_Content;
        [SerializeField]
        private ScrollRect.ScrollbarVisibility m_VerticalScrollbarVisibility;

        private float verticalPosition;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        /// <summary>
        /// Only stored here; Unity derives it from content and viewport bounds, and setting it
        /// moves the content.
        /// </summary>
        public float verticalNormalizedPosition { get => verticalPosition; set => verticalPosition = value; }
        public ScrollRect.ScrollbarVisibility verticalScrollbarVisibility { get => m_VerticalScrollbarVisibility; set => m_VerticalScrollbarVisibility = value; }

        public enum ScrollbarVisibility
        {
            Permanent = 0,
            AutoHide = 1,
            AutoHideAndExpandViewport = 2,
        }
    }
}
