// Stand-in for Rewired.Utils.Classes.Utility: src imports this namespace and uses nothing in it.
namespace Rewired.Utils.Classes.Utility
{
    internal static class NamespaceMarker
    {
    }
}
