// Stand-in for UnityEngine.UI.Image
namespace UnityEngine.UI
{
    public class Image : UnityEngine.UI.MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }
}
