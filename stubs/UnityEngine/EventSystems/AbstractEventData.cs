// Stand-in for UnityEngine.EventSystems.AbstractEventData
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
        /// <summary>A handler that consumed the event sets this, so the event system sends nothing further for it.</summary>
        public virtual bool used { get; private set; }

        public virtual void Use() { used = true; }
    }
}
