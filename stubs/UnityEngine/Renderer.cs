// Stand-in for UnityEngine.Renderer
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Holds its materials and property block; draws nothing.</summary>
    public class Renderer : UnityEngine.Component
    {
        // Arrays are replaced, never changed in place, so a field copy made by Instantiate stays separate.
        [SerializeField] Material[] m_Materials = new Material[0];
        readonly Dictionary<string, object> m_PropertyBlock = new Dictionary<string, object>();
        readonly HashSet<Material> m_Instances = new HashSet<Material>();

        /// <summary>The first material, made this renderer's own copy on first read.</summary>
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (shared == null || !m_Instances.Contains(shared))
                {
                    shared = new Material(shared);
                    shared.name = (shared.name ?? "") + " (Instance)";
                    material = shared;
                }
                return shared;
            }
            set
            {
                sharedMaterial = value;
                m_Instances.Add(value);
            }
        }

        /// <summary>All materials, each made this renderer's own copy on read.</summary>
        public Material[] materials
        {
            get
            {
                var result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    if (m_Instances.Contains(m_Materials[i]))
                        result[i] = m_Materials[i];
                    else
                    {
                        result[i] = new Material(m_Materials[i]);
                        result[i].name = (result[i].name ?? "") + " (Instance)";
                        m_Instances.Add(result[i]);
                    }
                }
                m_Materials = result;
                return (Material[])result.Clone();
            }
            set
            {
                sharedMaterials = value;
                foreach (Material m in value)
                    m_Instances.Add(m);
            }
        }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                var array = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
                array[0] = value;
                m_Materials = array;
            }
        }

        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])value.Clone(); }

        /// <summary>Fills properties with this renderer's overrides (clearing what it held).</summary>
        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.properties.Clear();
            foreach (var pair in m_PropertyBlock)
                properties.properties[pair.Key] = pair.Value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            m_PropertyBlock.Clear();
            if (properties == null)
                return;
            foreach (var pair in properties.properties)
                m_PropertyBlock[pair.Key] = pair.Value;
        }
    }
}
