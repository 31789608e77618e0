// Stand-in for UnityEngine.TooltipAttribute
namespace UnityEngine
{
    public class TooltipAttribute : UnityEngine.PropertyAttribute
    {
        /// <summary>
        /// The text is dropped here, unlike Unity, which keeps it in a public tooltip field.
        /// </summary>
        public TooltipAttribute(string tooltip) { }
    }
}
