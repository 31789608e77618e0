// Stand-in for UnityEngine.TextAnchor
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
    }
}
