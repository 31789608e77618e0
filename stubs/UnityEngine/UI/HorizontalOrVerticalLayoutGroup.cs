// Stand-in for UnityEngine.UI.HorizontalOrVerticalLayoutGroup
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : UnityEngine.UI.LayoutGroup
    {
        [SerializeField]
        private float m_Spacing;

        public float spacing { get => m_Spacing; set => m_Spacing = value; }
    }
}
