// Stand-in for UnityEngine.Networking.UnityWebRequestAsyncOperation
using System;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : UnityEngine.AsyncOperation
    {
    }
}
