// Stand-in for UnityEngine.AsyncOperation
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

namespace UnityEngine
{
    public class AsyncOperation : UnityEngine.YieldInstruction
    {
        public bool allowSceneActivation { get; set; }
        public float progress { get; internal set; }
        public bool isDone { get; private set; }
        public event Action<AsyncOperation> completed;

        /// <summary>Marks the operation done (on the main thread) and calls the completed handlers.</summary>
        internal void Complete() { throw new System.NotImplementedException(); }
    }
}
