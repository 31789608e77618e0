// Stand-in for UnityEngine.RectOffset
namespace UnityEngine
{
    public class RectOffset
    {
        public int bottom { get; set; }
        public int top { get; set; }
    }
}
