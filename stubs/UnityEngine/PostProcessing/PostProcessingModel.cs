// Stand-in for UnityEngine.PostProcessing.PostProcessingModel
using System;

namespace UnityEngine.PostProcessing
{
    /// <summary>One effect of a profile: only its on/off state is held, nothing is rendered.</summary>
    [Serializable]
    public abstract class PostProcessingModel
    {
        [SerializeField]
        private bool m_Enabled;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }
}
