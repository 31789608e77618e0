// Stand-in for UnityEngine.RangeAttribute
namespace UnityEngine
{
    public sealed class RangeAttribute : UnityEngine.PropertyAttribute
    {
        /// <summary>
        /// Min and max are dropped here, unlike Unity, which keeps them in public min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }
}
