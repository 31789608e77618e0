// Stand-in for UnityEngine.UI.Scrollbar
namespace UnityEngine.UI
{
    public class Scrollbar : UnityEngine.UI.Selectable
    {
        [SerializeField]
        private float m_Value;

        /// <summary>The handle position, 0 to 1.</summary>
        public float value
        {
            get => m_Value;
            set => m_Value = value < 0f ? 0f : value > 1f ? 1f : value;
        }
    }
}
