// Stand-in for UnityEngine.UI.Graphic
namespace UnityEngine.UI
{
    /// <summary>Holds colour and material; nothing is drawn.</summary>
    public abstract class Graphic : UnityEngine.EventSystems.UIBehaviour
    {
        [SerializeField]
        private Color m_Color = new Color(1f, 1f, 1f, 1f);
        [SerializeField]
        private Material m_Material;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual Material material { get => m_Material; set => m_Material = value; }
    }
}
