// Stand-in for UnityEngine.Animator
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Keeps its parameters, current state and speed; plays no animation.</summary>
    public class Animator : UnityEngine.Behaviour
    {
        readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();
        string m_State;
        float m_NormalizedTime;

        [field: SerializeField] public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        [field: SerializeField] public float speed { get; set; } = 1f;

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName;
            m_NormalizedTime = normalizedTime;
        }

        public void SetBool(string name, bool value) { m_Parameters[name] = value; }
        public void SetFloat(string name, float value) { m_Parameters[name] = value; }
        /// <summary>
        /// Triggers are only collected here and never cleared, while Unity resets a trigger once a
        /// transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { m_Triggers.Add(name); }
    }
}
