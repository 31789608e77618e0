// Stand-in for UnityEngine.GUIStyle
namespace UnityEngine
{
    public sealed class GUIStyle
    {
        public GUIStyle() { }
    }
}
