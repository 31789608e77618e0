// Stand-in for UnityEngine.Assertions: src imports this namespace and uses nothing in it.
namespace UnityEngine.Assertions
{
    internal static class NamespaceMarker
    {
    }
}
