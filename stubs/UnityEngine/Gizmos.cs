// Stand-in for UnityEngine.Gizmos
namespace UnityEngine
{
    /// <summary>Editor drawing: nothing is shown.</summary>
    public sealed class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
