// Stand-in for UnityEngine.RectTransform
namespace UnityEngine
{
    public sealed class RectTransform : UnityEngine.Transform
    {
        public Vector2 anchoredPosition { get; set; }

        /// <summary>The rectangle in local space around the centre pivot; anchors are not modelled, so its size is sizeDelta.</summary>
        public Rect rect
        {
            get
            {
                Rect r = new Rect();
                r.x = -0.5f * sizeDelta.x;
                r.width = sizeDelta.x;
                r.height = sizeDelta.y;
                return r;
            }
        }

        public Vector2 sizeDelta { get; set; }
    }
}
