// Stand-in for UnityEngine.UI.ColorBlock
using System;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        [SerializeField]
        private Color m_HighlightedColor;

        public Color highlightedColor { get => m_HighlightedColor; set => m_HighlightedColor = value; }
    }
}
