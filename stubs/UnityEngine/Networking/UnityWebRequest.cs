// Stand-in for UnityEngine.Networking.UnityWebRequest
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Real HTTP over one shared HttpClient. The call runs off the main thread; its results are set and the
    /// operation completed on the SynchronizationContext that was current at SendWebRequest (the engine's frame loop).
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Sends real HTTP through a shared .NET HttpClient, not Unity's native web stack.
        /// </summary>
        static readonly HttpRequestOptionsKey<UnityWebRequest> s_RequestKey = new HttpRequestOptionsKey<UnityWebRequest>("UnityWebRequest");
        static readonly HttpClient s_Client = CreateClient();

        readonly string m_Method, m_Url;
        readonly byte[] m_Body;
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        long m_ResponseCode;

        UnityWebRequest(string method, string url, byte[] body)
        {
            m_Method = method;
            m_Url = url;
            m_Body = body;
            downloadHandler = new DownloadHandler();
        }

        public CertificateHandler certificateHandler { get; set; }
        /// <summary>
        /// Dispose never reads this flag and never disposes the certificate handler, whereas Unity
        /// disposes that handler on Dispose while the flag is true.
        /// </summary>
        public bool disposeCertificateHandlerOnDispose { get; set; } = true;
        public DownloadHandler downloadHandler { get; set; }
        public string error { get; private set; }
        public bool isHttpError { get => !isNetworkError && m_ResponseCode >= 400; }
        public bool isNetworkError { get; private set; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest("GET", uri, null); }
        public static UnityWebRequest Put(string uri, string bodyData) { return new UnityWebRequest("PUT", uri, Encoding.UTF8.GetBytes(bodyData)); }

        public string GetResponseHeader(string name) { return m_ResponseHeaders.TryGetValue(name, out string value) ? value : null; }

        public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }

        /// <summary>Lets go of the response body; a disposed request is not read again.</summary>
        public void Dispose() { downloadHandler = null; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            SynchronizationContext context = SynchronizationContext.Current;
            var message = new HttpRequestMessage(new HttpMethod(m_Method), m_Url);
            message.Options.Set(s_RequestKey, this);
            if (m_Body != null)
                message.Content = new ByteArrayContent(m_Body);
            foreach (var header in m_Headers)
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            Interlocked.Increment(ref Engine.s_WebRequestsInFlight);
            Task.Run(async () =>
            {
                long code = 0;
                byte[] data = null;
                string failure = null;
                bool networkError = false;
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                try
                {
                    using (HttpResponseMessage response = await s_Client.SendAsync(message))
                    {
                        code = (long)response.StatusCode;
                        data = await response.Content.ReadAsByteArrayAsync();
                        foreach (var header in response.Headers.Concat(response.Content.Headers))
                            headers[header.Key] = string.Join(", ", header.Value);
                        if (code >= 400)
                            failure = "HTTP/" + response.Version.ToString(2) + " " + code + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    networkError = true;
                    failure = NetworkErrorText(e);
                }
                finally
                {
                    message.Dispose();
                }
                void Finish()
                {
                    m_ResponseCode = code;
                    m_ResponseHeaders = headers;
                    isNetworkError = networkError;
                    error = failure;
                    if (downloadHandler != null)
                        downloadHandler.data = data;
                    operation.Complete();
                }
                // With no SynchronizationContext current at send, Finish sets the results on a
                // thread-pool thread, whereas Unity always sets them on the main thread.
                if (context != null)
                    context.Post(_ => Finish(), null);
                else
                    Finish();
                // Answered: its results wait on the frame loop.
                Interlocked.Decrement(ref Engine.s_WebRequestsInFlight);
            });
            return operation;
        }

        static HttpClient CreateClient()
        {
            // With cookies off, a Set-Cookie reply is not kept for later requests, whereas Unity's
            // requests share a cookie cache between calls.
            var handler = new HttpClientHandler { UseCookies = false };
            // A request's own CertificateHandler decides; without one the system's check stands.
            handler.ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) =>
                message.Options.TryGetValue(s_RequestKey, out UnityWebRequest request) && request.certificateHandler != null
                    ? request.certificateHandler.Validate(certificate.RawData)
                    : errors == SslPolicyErrors.None;
            return new HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan };
        }

        static string NetworkErrorText(Exception e)
        {
            switch ((e.InnerException as SocketException)?.SocketErrorCode)
            {
                case SocketError.HostNotFound:
                case SocketError.NoData:
                    return "Cannot resolve destination host";
                case SocketError.ConnectionRefused:
                    return "Cannot connect to destination host";
                default:
                    return e is TaskCanceledException ? "Request timeout" : e.Message;
            }
        }
    }
}
