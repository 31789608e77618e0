// Stand-in for UnityEngine.Networking.DownloadHandler
using System.Text;

namespace UnityEngine.Networking
{
    /// <summary>Keeps the response body of a request.</summary>
    public class DownloadHandler
    {
        internal byte[] data;

        public string text { get => data == null ? "" : Encoding.UTF8.GetString(data); }
    }
}
