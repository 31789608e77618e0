// Stand-in for UnityEngine.AsyncOperation
using System;

namespace UnityEngine
{
    public class AsyncOperation : UnityEngine.YieldInstruction
    {
        Action<AsyncOperation> m_Completed;

        public bool allowSceneActivation { get; set; } = true;
        public float progress { get; internal set; }
        public bool isDone { get; private set; }

        /// <summary>Handlers added after completion run at once.</summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    m_Completed += value;
                }
            }
            remove { m_Completed -= value; }
        }

        /// <summary>Marks the operation done (on the main thread) and calls the completed handlers.</summary>
        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            Action<AsyncOperation> handlers = m_Completed;
            m_Completed = null;
            handlers?.Invoke(this);
        }
    }
}
