// Stand-in for UnityEngine.UI.Navigation
using System;

namespace UnityEngine.UI
{
    /// <summary>How a Selectable passes the selection on: by explicit neighbours or by position.</summary>
    [Serializable]
    public struct Navigation
    {
        [SerializeField]
        private Navigation.Mode m_Mode;
        [SerializeField]
        private Selectable m_SelectOnUp;
        [SerializeField]
        private Selectable m_SelectOnDown;
        [SerializeField]
        private Selectable m_SelectOnLeft;
        [SerializeField]
        private Selectable m_SelectOnRight;

        public Navigation.Mode mode { get => m_Mode; set => m_Mode = value; }
        public Selectable selectOnDown { get => m_SelectOnDown; set => m_SelectOnDown = value; }
        public Selectable selectOnLeft { get => m_SelectOnLeft; set => m_SelectOnLeft = value; }
        public Selectable selectOnRight { get => m_SelectOnRight; set => m_SelectOnRight = value; }
        public Selectable selectOnUp { get => m_SelectOnUp; set => m_SelectOnUp = value; }

        [System.Flags] public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4,
        }
    }
}
