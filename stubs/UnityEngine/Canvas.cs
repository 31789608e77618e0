// Stand-in for UnityEngine.Canvas
namespace UnityEngine
{
    public sealed class Canvas : UnityEngine.Behaviour
    {
        [field: SerializeField] public float planeDistance { get; set; } = 100f;
        [field: SerializeField] public int sortingOrder { get; set; }
        [field: SerializeField] public Camera worldCamera { get; set; }
    }
}
