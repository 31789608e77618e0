// Stand-in for UnityEngine.Serialization: src imports this namespace and uses nothing in it.
namespace UnityEngine.Serialization
{
    internal static class NamespaceMarker
    {
    }
}
