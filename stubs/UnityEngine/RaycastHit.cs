// Stand-in for UnityEngine.RaycastHit
namespace UnityEngine
{
    public struct RaycastHit
    {
        /// <summary>
        /// With no setter or constructor this is always null here, unlike Unity, which gives the
        /// collider that was hit.
        /// </summary>
        public Collider collider { get; }
        public float distance { get; set; }
    }
}
