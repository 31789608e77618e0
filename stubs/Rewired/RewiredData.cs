// Stand-in for Rewired.Data: src imports this namespace and uses nothing in it.
namespace Rewired.Data
{
    internal static class NamespaceMarker
    {
    }
}
