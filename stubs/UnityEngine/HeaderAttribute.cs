// Stand-in for UnityEngine.HeaderAttribute
namespace UnityEngine
{
    public class HeaderAttribute : UnityEngine.PropertyAttribute
    {
        /// <summary>
        /// The header text is dropped here, while Unity keeps it in the attribute's header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }
}
