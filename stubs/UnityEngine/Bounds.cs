// Stand-in for UnityEngine.Bounds
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Extent;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extent = new Vector3(size.x * 0.5f, size.y * 0.5f, size.z * 0.5f);
        }

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 extents { get => m_Extent; set => m_Extent = value; }
        public Vector3 size { get => new Vector3(m_Extent.x * 2f, m_Extent.y * 2f, m_Extent.z * 2f); set => m_Extent = new Vector3(value.x * 0.5f, value.y * 0.5f, value.z * 0.5f); }
        public Vector3 min { get => new Vector3(m_Center.x - m_Extent.x, m_Center.y - m_Extent.y, m_Center.z - m_Extent.z); }
        public Vector3 max { get => new Vector3(m_Center.x + m_Extent.x, m_Center.y + m_Extent.y, m_Center.z + m_Extent.z); }

        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
        }

        /// <summary>Grows the box so it holds the point.</summary>
        public void Encapsulate(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            lo = new Vector3(Math.Min(lo.x, point.x), Math.Min(lo.y, point.y), Math.Min(lo.z, point.z));
            hi = new Vector3(Math.Max(hi.x, point.x), Math.Max(hi.y, point.y), Math.Max(hi.z, point.z));
            m_Extent = new Vector3((hi.x - lo.x) * 0.5f, (hi.y - lo.y) * 0.5f, (hi.z - lo.z) * 0.5f);
            m_Center = new Vector3(lo.x + m_Extent.x, lo.y + m_Extent.y, lo.z + m_Extent.z);
        }
    }
}
