// Stand-in for the Moments recorder (MomentsRecorder): src imports this namespace and uses nothing in it.
namespace MomentsRecorder
{
    internal static class NamespaceMarker
    {
    }
}
