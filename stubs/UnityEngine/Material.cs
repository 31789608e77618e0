// Stand-in for UnityEngine.Material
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
    public class Material : UnityEngine.Object
    {
        public Material(Material source) { }
        public Color color { get; set; }
        public void SetColorArray(string name, Color[] values) { throw new System.NotImplementedException(); }
        public void SetColor(string name, Color value) { throw new System.NotImplementedException(); }
        public void SetFloat(string name, float value) { throw new System.NotImplementedException(); }
        public void SetTextureOffset(string name, Vector2 value) { throw new System.NotImplementedException(); }
    }
}
