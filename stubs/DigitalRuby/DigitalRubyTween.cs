// Stand-in for DigitalRuby.Tween: src imports this namespace and uses nothing in it.
namespace DigitalRuby.Tween
{
    internal static class NamespaceMarker
    {
    }
}
