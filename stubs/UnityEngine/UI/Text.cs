// Stand-in for UnityEngine.UI.Text
namespace UnityEngine.UI
{
    public class Text : UnityEngine.UI.MaskableGraphic
    {
        [SerializeField]
        private string m_Text = "";

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
