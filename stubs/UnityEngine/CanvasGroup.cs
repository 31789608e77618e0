// Stand-in for UnityEngine.CanvasGroup
namespace UnityEngine
{
    public sealed class CanvasGroup : UnityEngine.Behaviour
    {
        [field: SerializeField] public float alpha { get; set; } = 1f;
        [field: SerializeField] public bool interactable { get; set; } = true;
    }
}
