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
    /// <summary>Per-renderer property overrides, kept by name.</summary>
    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public MaterialPropertyBlock() { }
        public Color GetColor(string name) { return properties.TryGetValue(name, out object value) ? (Color)value : default; }
        public void SetColor(string name, Color value) { properties[name] = value; }
    }
}
