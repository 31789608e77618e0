// Stand-in for UnityEngine.UI.Scrollbar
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

namespace UnityEngine.UI
{
    public class Scrollbar : UnityEngine.UI.Selectable
    {
        [SerializeField]
        private float m_Value;

        /// <summary>The handle position, 0 to 1.</summary>
        public float value
        {
            get => m_Value;
            set => m_Value = value < 0f ? 0f : value > 1f ? 1f : value;
        }
    }
}
