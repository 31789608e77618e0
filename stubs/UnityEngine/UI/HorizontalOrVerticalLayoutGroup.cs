// Stand-in for UnityEngine.UI.HorizontalOrVerticalLayoutGroup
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
    public abstract class HorizontalOrVerticalLayoutGroup : UnityEngine.UI.LayoutGroup
    {
        [SerializeField]
        private float m_Spacing;

        public float spacing { get => m_Spacing; set => m_Spacing = value; }
    }
}
