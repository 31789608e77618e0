// Stand-in for UnityEngine.Physics
namespace UnityEngine
{
    public class Physics
    {
        // This stand-in has no colliders, so a ray meets nothing.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) { return new RaycastHit[0]; }
        public static void SyncTransforms() { }
    }
}
