// Stand-in for UnityEngine.Behaviour
namespace UnityEngine
{
    public class Behaviour : UnityEngine.Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return m_EnabledSent; } }
    }
}
