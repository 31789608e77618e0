// Stand-in for DOTween (DG.Tweening): src imports this namespace and uses nothing in it.
namespace DG.Tweening
{
    internal static class NamespaceMarker
    {
    }
}
