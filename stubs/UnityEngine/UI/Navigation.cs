// Stand-in for UnityEngine.UI.Navigation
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
    public struct Navigation
    {
        public Navigation.Mode mode { get => throw new System.NotImplementedException(); set => throw new System.NotImplementedException(); }
        public Selectable selectOnDown { get => throw new System.NotImplementedException(); set => throw new System.NotImplementedException(); }
        public Selectable selectOnLeft { get => throw new System.NotImplementedException(); set => throw new System.NotImplementedException(); }
        public Selectable selectOnRight { get => throw new System.NotImplementedException(); set => throw new System.NotImplementedException(); }
        public Selectable selectOnUp { get => throw new System.NotImplementedException(); set => throw new System.NotImplementedException(); }
        [System.Flags] public enum Mode
        {
            Explicit = 4,
        }
    }
}
