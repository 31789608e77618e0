// Stand-in for UnityEngine.Collider
namespace UnityEngine
{
    public class Collider : UnityEngine.Component
    {
    }
}
