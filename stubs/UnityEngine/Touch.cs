// Stand-in for UnityEngine.Touch
namespace UnityEngine
{
    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }
}
