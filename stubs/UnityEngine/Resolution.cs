// Stand-in for UnityEngine.Resolution
namespace UnityEngine
{
    public struct Resolution
    {
        public int height { get; set; }
        public int refreshRate { get; set; }
        public int width { get; set; }
    }
}
