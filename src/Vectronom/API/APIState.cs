/*
 * Client for a JSON web API under one root URL, holding one signed-in session. Authenticate sends
 * the backend's identity with a PUT to "auth", then stores the returned User as Self and the
 * Set-Cookie header value. Later Get and Put calls send that cookie, and all requests share one
 * certificate handler that checks the chain and host. Parsed responses are linked back to this
 * state through their API property. The public methods map endpoints to request and response
 * types.
 */
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Vectronom.API.Schema;
using UnityEngine;
using UnityEngine.Networking;
using Sirenix.OdinInspector;

namespace Vectronom.API {
	/// <summary>
	/// Accepts the server certificate only when a full X509 chain can be built for it and it names
	/// the API root's host; any parse or build error counts as rejection.
	/// </summary>
	internal class VectronomCertHandler : CertificateHandler
	{
		private readonly string m_host;

		public VectronomCertHandler(string host)
		{
			m_host = host;
		}

		protected override bool ValidateCertificate(byte[] certificateData)
		{
			try {
				var certificate = new X509Certificate2(certificateData);
				var chain = new X509Chain();
				return chain.Build(certificate) && certificate.MatchesHostname(m_host);
			} catch (Exception) {
				return false;
			}
		}
	}

	public class APIState
	{
		/// <summary>
		/// Null until Authenticate succeeds; IsAuthenticated depends only on this.
		/// </summary>
		public User Self { get; private set; }

		public bool IsAuthenticated => this.Self != null;

		protected string m_root, m_cookie;
		protected CertificateHandler m_certHandler;

		public async Task Authenticate(IPlatformBackend Backend)
		{
			try {
				IAuthInfo account = await Backend.GetAuthInfo();
				UserDef userdef = Backend.GetUserInfo();

				// Uses the overload that returns the request itself; the using statement disposes
				// it after the body and cookie header are read.
				using var response = await Put("auth", new AuthDef(userdef, account));
				this.Self = JsonUtility.FromJson<User>(response.downloadHandler.text);
				this.Self.API = this;
				m_cookie = response.GetResponseHeader("Set-Cookie");
			} catch (Exception ex) {
				// Errors are logged and swallowed, so the task still completes and Self keeps its
				// previous value.
				Debug.LogError(ex);
			}
		}

		public APIState(string root)
		{
			m_root = root;
			// The certificate handler is given the host name in ASCII form (IdnHost), which is the
			// form it compares against the certificate.
			m_certHandler = new VectronomCertHandler(new Uri(root).IdnHost);
		}

		internal async Task<ResponseT> Get<ResponseT>(string endpoint) where ResponseT : IAPIObject
		{
			// The endpoint is appended directly to the root, so the root must end with "/". For
			// example, GetLevel(5) requests root + "levels/5".
			using var request = UnityWebRequest.Get(m_root + endpoint);
			request.certificateHandler = m_certHandler;
			// The handler is shared by every request, so requests must not dispose it.
			request.disposeCertificateHandlerOnDispose = false;
			request.SetRequestHeader("Cookie", m_cookie);
			await request.SendWebRequest();

			// Network failures and HTTP error statuses become exceptions carrying Unity's error
			// text.
			if (request.isNetworkError || request.isHttpError)
				throw new Exception(request.error);

			var response = JsonUtility.FromJson<ResponseT>(request.downloadHandler.text);
			// The null check guards the back-link when parsing yields no object.
			if (response != null)
				response.API = this;
			return response;
		}

		/// <summary>
		/// Same flow as Get, but sends a PUT with a JSON body and content headers, and expects a
		/// JSON response of ResponseT.
		/// </summary>
		internal async Task<ResponseT> Put<RequestT, ResponseT>(string endpoint, RequestT data) where ResponseT : IAPIObject
		{
			string serialized = JsonUtility.ToJson(data);

			// Fix null string type deserialization
			serialized.Replace("\"\"", null);

			using var request = UnityWebRequest.Put(m_root + endpoint, serialized);
			request.certificateHandler = m_certHandler;
			request.disposeCertificateHandlerOnDispose = false;
			request.SetRequestHeader("Content-Type", "application/json");
			request.SetRequestHeader("Accept", "application/json");
			request.SetRequestHeader("Cookie", m_cookie);
			await request.SendWebRequest();

			if (request.isNetworkError || request.isHttpError)
				throw new Exception(request.error);

			var response = JsonUtility.FromJson<ResponseT>(request.downloadHandler.text);
			if (response != null)
				response.API = this;
			return response;
		}

		/// <summary>
		/// Returns the request itself so headers such as Set-Cookie can be read, and the caller
		/// disposes it; no Cookie header is sent here because this call is the one that obtains it.
		/// </summary>
		internal async Task<UnityWebRequest> Put<RequestT>(string endpoint, RequestT data)
		{
			string serialized = JsonUtility.ToJson(data);

			// Fix null string type deserialization
			serialized.Replace("\"\"", null);

			var request = UnityWebRequest.Put(m_root + endpoint, serialized);
			request.certificateHandler = m_certHandler;
			request.disposeCertificateHandlerOnDispose = false;
			request.SetRequestHeader("Content-Type", "application/json");
			request.SetRequestHeader("Accept", "application/json");
			await request.SendWebRequest();

			if (request.isNetworkError || request.isHttpError)
			{
				// The error text is read before disposal, because the caller owns the request only
				// on success.
				string error = request.error;
				request.Dispose();
				throw new Exception(error);
			}

			return request;
		}

		/// <summary>
		/// Creation endpoints answer with an IdResponse for the new record.
		/// </summary>
		public Task<IdResponse> CreateLevel(LevelDef newDef) =>
			this.Put<LevelDef, IdResponse>("levels", newDef);

		public Task<IdResponse> CreatePlaylist(PlaylistDef newDef) =>
			this.Put<PlaylistDef, IdResponse>("playlists", newDef);

		public Task<Level> GetLevel(int id) => 
			this.Get<Level>("levels/" + id);

		public Task<Playlist> GetPlaylist(int id) =>
			this.Get<Playlist>("playlists/" + id);

		public Task<PlaylistIndexResponse> GetRecentPlaylists() =>
			this.Get<PlaylistIndexResponse>("playlists/recent");

		public Task<PlaylistIndexResponse> GetFeaturedPlaylists() =>
			this.Get<PlaylistIndexResponse>("playlists/featured");

		public Task<LevelIndexResponse> GetRecentLevels() =>
			this.Get<LevelIndexResponse>("levels/recent");

		/// <summary>
		/// Searches are sent as PUT bodies rather than query strings.
		/// </summary>
		public Task<UserIndexResponse> FindUsers(SearchDef search) =>
			this.Put<SearchDef, UserIndexResponse>("users/search", search);

		public Task<User> FindUser(IAccountInfo account) =>
			this.Put<IAccountInfo, User>("users/resolve-account", account);
	}
}
