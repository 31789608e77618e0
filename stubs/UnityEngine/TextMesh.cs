// Stand-in for UnityEngine.TextMesh
namespace UnityEngine
{
    public sealed class TextMesh : UnityEngine.Component
    {
        [field: SerializeField] public string text { get; set; }
    }
}
