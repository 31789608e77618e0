// Stand-in for UnityEngine.MaterialPropertyBlock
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
    public sealed class MaterialPropertyBlock
    {
        public MaterialPropertyBlock() { }
        public Color GetColor(string name) { throw new System.NotImplementedException(); }
        public void SetColor(string name, Color value) { throw new System.NotImplementedException(); }
    }
}
