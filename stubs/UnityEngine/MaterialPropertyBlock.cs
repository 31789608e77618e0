// Stand-in for UnityEngine.MaterialPropertyBlock
using System.Collections.Generic;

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
