// Stand-in for UnityEngine.UI.ColorBlock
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
    public struct ColorBlock
    {
        public Color highlightedColor { get => throw new System.NotImplementedException(); set => throw new System.NotImplementedException(); }
    }
}
