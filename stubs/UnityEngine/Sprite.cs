// Stand-in for UnityEngine.Sprite
namespace UnityEngine
{
    public sealed class Sprite : UnityEngine.Object
    {
    }
}
