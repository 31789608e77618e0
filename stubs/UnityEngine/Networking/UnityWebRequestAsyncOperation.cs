// Stand-in for UnityEngine.Networking.UnityWebRequestAsyncOperation
namespace UnityEngine.Networking
{
    /// <summary>
    /// Unlike Unity's class, it has no webRequest property leading back to its request.
    /// </summary>
    public class UnityWebRequestAsyncOperation : UnityEngine.AsyncOperation
    {
    }
}
