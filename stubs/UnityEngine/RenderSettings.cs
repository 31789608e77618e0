// Stand-in for UnityEngine.RenderSettings
namespace UnityEngine
{
    public sealed class RenderSettings : UnityEngine.Object
    {
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
        public static Color ambientSkyColor { get; set; }
    }
}
