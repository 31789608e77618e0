// Stand-in for UnityEngine.Material
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Holds its shader properties by name; nothing is drawn.</summary>
    public class Material : UnityEngine.Object
    {
        internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        /// <summary>A copy of source's properties (an empty material when source is null, as for a blank renderer).</summary>
        public Material(Material source)
        {
            if (source == null)
                return;
            name = source.name;
            foreach (var pair in source.properties)
                properties[pair.Key] = pair.Value is Array array ? array.Clone() : pair.Value;
        }

        public Color color { get => properties.TryGetValue("_Color", out object value) ? (Color)value : default; set => properties["_Color"] = value; }
        public void SetColorArray(string name, Color[] values) { properties[name] = values.Clone(); }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { properties[name + "_ST_Offset"] = value; }
    }
}
