// Stand-in for the game's community API server: a small in-memory HTTP server on 127.0.0.1
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

/// <summary>
/// Answers the endpoints the game's API client calls: sign-in with a session cookie, levels, playlists and
/// each user's created and saved lists, in JSON. It keeps what it is sent in memory and answers from it.
/// Errors answer {"error": …}: 404 for an unknown id or endpoint, 401 without a signed-in session where a
/// user is needed, 403 for changing another user's playlist, 400 for a body that is not JSON.
/// </summary>
public class CommunityApiServer : IDisposable
{
    class User { public int id; public string nick, avatar; }
    class Level { public int id; public User creator; public string title, avatar, created_at; public JsonNode level; }
    class Playlist { public int id; public User creator; public string title, created_at; public List<Level> levels = new List<Level>(); }

    class ApiError : Exception
    {
        public readonly HttpStatusCode Status;
        public ApiError(HttpStatusCode status, string message) : base(message) { Status = status; }
    }

    readonly HttpListener m_Listener = new HttpListener();
    readonly List<User> m_Users = new List<User>();
    readonly List<Level> m_Levels = new List<Level>();
    readonly List<Playlist> m_Playlists = new List<Playlist>();
    readonly Dictionary<string, User> m_Accounts = new Dictionary<string, User>();
    readonly Dictionary<string, User> m_Sessions = new Dictionary<string, User>();
    readonly HashSet<(User, Level)> m_SavedLevels = new HashSet<(User, Level)>();
    readonly HashSet<(User, Playlist)> m_SavedPlaylists = new HashSet<(User, Playlist)>();

    public int Port { get; }
    public string Root => "http://127.0.0.1:" + Port + "/";

    /// <summary>Starts listening on the port, or on a free one for port 0.</summary>
    public CommunityApiServer(int port)
    {
        Port = port != 0 ? port : FreePort();
        m_Listener.Prefixes.Add(Root);
        m_Listener.Start();
        Task.Run(Serve);
    }

    public void Dispose()
    {
        m_Listener.Close();
    }

    static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>One request at a time, so the lists need no lock.</summary>
    async Task Serve()
    {
        while (m_Listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await m_Listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            Answer(context);
        }
    }

    void Answer(HttpListenerContext context)
    {
        HttpListenerResponse response = context.Response;
        JsonNode body;
        try
        {
            string text = new StreamReader(context.Request.InputStream).ReadToEnd();
            JsonNode data;
            try
            {
                data = text.Length > 0 ? JsonNode.Parse(text) : null;
            }
            catch (Exception)
            {
                throw new ApiError(HttpStatusCode.BadRequest, "Body is not JSON");
            }
            body = Route(context.Request, data, response);
        }
        catch (ApiError e)
        {
            response.StatusCode = (int)e.Status;
            body = new JsonObject { ["error"] = e.Message };
        }
        byte[] bytes = Encoding.UTF8.GetBytes(body.ToJsonString());
        response.ContentType = "application/json";
        response.ContentLength64 = bytes.Length;
        response.OutputStream.Write(bytes, 0, bytes.Length);
        response.Close();
    }

    JsonNode Route(HttpListenerRequest request, JsonNode data, HttpListenerResponse response)
    {
        string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
        int[] ids = path.Where(part => int.TryParse(part, out _)).Select(int.Parse).ToArray();
        string route = request.HttpMethod + " " + string.Join("/", path.Select(part => int.TryParse(part, out _) ? "#" : part));
        User self = SessionUser(request.Headers["Cookie"]);
        Level level;
        Playlist playlist;
        User user = path[0] == "users" && ids.Length > 0 ? FindUser(ids[0]) : null;
        switch (route)
        {
            case "PUT auth":
                return SignIn(data, response);
            case "PUT levels":
                level = new Level { id = m_Levels.Count + 1, creator = SignedIn(self), created_at = Now(), title = (string)data?["title"], avatar = (string)data?["avatar"], level = data?["level"]?.DeepClone() };
                m_Levels.Add(level);
                return new JsonObject { ["id"] = level.id };
            case "GET levels/recent":
                return Levels(Enumerable.Reverse(m_Levels), self);
            case "GET levels/#":
                level = FindLevel(ids[0]);
                JsonObject full = LevelJson(level, self, 0);
                full["level"] = level.level?.DeepClone();
                return full;
            case "PUT levels/#/save":
                m_SavedLevels.Add((SignedIn(self), FindLevel(ids[0])));
                return Success();
            case "PUT levels/#/unsave":
                m_SavedLevels.Remove((SignedIn(self), FindLevel(ids[0])));
                return Success();
            case "PUT playlists":
                playlist = new Playlist { id = m_Playlists.Count + 1, creator = SignedIn(self), created_at = Now(), title = (string)data?["title"] };
                m_Playlists.Add(playlist);
                return new JsonObject { ["id"] = playlist.id };
            case "GET playlists/recent":
                return Playlists(Enumerable.Reverse(m_Playlists), self);
            case "GET playlists/featured":
                // Featuring is the service's own choice, made by no request; this stand-in features the playlists that hold levels.
                return Playlists(m_Playlists.Where(featured => featured.levels.Count > 0), self);
            case "GET playlists/#":
                playlist = FindPlaylist(ids[0]);
                JsonObject list = PlaylistJson(playlist, self);
                list["levels"] = Levels(playlist.levels, self)["levels"].DeepClone();
                return list;
            case "PUT playlists/#/save":
                m_SavedPlaylists.Add((SignedIn(self), FindPlaylist(ids[0])));
                return Success();
            case "PUT playlists/#/unsave":
                m_SavedPlaylists.Remove((SignedIn(self), FindPlaylist(ids[0])));
                return Success();
            case "PUT playlists/#/add/#":
                OwnPlaylist(ids[0], self).levels.Add(FindLevel(ids[1]));
                return Success();
            case "PUT playlists/#/remove/#":
                playlist = OwnPlaylist(ids[0], self);
                if (ids[1] >= playlist.levels.Count)
                    throw new ApiError(HttpStatusCode.NotFound, "No level at index " + ids[1]);
                playlist.levels.RemoveAt(ids[1]);
                return Success();
            case "GET users/#/playlists/created":
                return Playlists(m_Playlists.Where(list => list.creator == user), self);
            case "GET users/#/playlists/saved":
                return Playlists(m_SavedPlaylists.Where(saved => saved.Item1 == user).Select(saved => saved.Item2), self);
            case "GET users/#/levels/created":
                return Levels(m_Levels.Where(item => item.creator == user), self);
            case "GET users/#/levels/saved":
                return Levels(m_SavedLevels.Where(saved => saved.Item1 == user).Select(saved => saved.Item2), self);
            default:
                throw new ApiError(HttpStatusCode.NotFound, "No endpoint " + request.HttpMethod + " " + request.Url.AbsolutePath);
        }
    }

    /// <summary>The same login finds the same user again; every sign-in opens a new session.</summary>
    JsonNode SignIn(JsonNode data, HttpListenerResponse response)
    {
        string type = (string)data?["login"]?["type"], token = (string)data?["login"]?["token"];
        if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(token))
            throw new ApiError(HttpStatusCode.Unauthorized, "No login given");
        if (!m_Accounts.TryGetValue(type + ":" + token, out User user))
        {
            user = new User { id = m_Users.Count + 1 };
            m_Users.Add(user);
            m_Accounts.Add(type + ":" + token, user);
        }
        user.nick = (string)data["user"]?["nick"];
        user.avatar = (string)data["user"]?["avatar"];
        string session = Guid.NewGuid().ToString("N");
        m_Sessions.Add(session, user);
        response.AppendHeader("Set-Cookie", "session=" + session);
        return UserJson(user);
    }

    User SessionUser(string cookie)
    {
        foreach (string part in (cookie ?? "").Split(';'))
        {
            string[] pair = part.Trim().Split('=', 2);
            if (pair.Length == 2 && pair[0] == "session" && m_Sessions.TryGetValue(pair[1], out User user))
                return user;
        }
        return null;
    }

    static User SignedIn(User self)
    {
        return self ?? throw new ApiError(HttpStatusCode.Unauthorized, "Not signed in");
    }

    User FindUser(int id) { return Find(m_Users, id, "user"); }
    Level FindLevel(int id) { return Find(m_Levels, id, "level"); }
    Playlist FindPlaylist(int id) { return Find(m_Playlists, id, "playlist"); }

    static T Find<T>(List<T> items, int id, string what)
    {
        // Ids are positions from 1 in the order the items were made.
        if (id < 1 || id > items.Count)
            throw new ApiError(HttpStatusCode.NotFound, "No " + what + " with id " + id);
        return items[id - 1];
    }

    Playlist OwnPlaylist(int id, User self)
    {
        Playlist playlist = FindPlaylist(id);
        if (playlist.creator != SignedIn(self))
            throw new ApiError(HttpStatusCode.Forbidden, "Playlist " + id + " belongs to another user");
        return playlist;
    }

    static string Now() { return DateTime.UtcNow.ToString("o"); }

    static JsonObject Success() { return new JsonObject { ["success"] = true }; }

    static JsonObject UserJson(User user)
    {
        return new JsonObject { ["id"] = user.id, ["nick"] = user.nick, ["avatar"] = user.avatar };
    }

    JsonObject LevelJson(Level level, User self, int index)
    {
        return new JsonObject
        {
            ["id"] = level.id, ["title"] = level.title, ["avatar"] = level.avatar, ["index"] = index,
            ["created_at"] = level.created_at, ["saved"] = m_SavedLevels.Contains((self, level)),
            ["creator"] = UserJson(level.creator), ["original_creator"] = UserJson(level.creator),
        };
    }

    JsonObject Levels(IEnumerable<Level> levels, User self)
    {
        return new JsonObject { ["levels"] = new JsonArray(levels.Select((level, index) => (JsonNode)LevelJson(level, self, index)).ToArray()) };
    }

    JsonObject PlaylistJson(Playlist playlist, User self)
    {
        return new JsonObject
        {
            ["id"] = playlist.id, ["title"] = playlist.title, ["created_at"] = playlist.created_at,
            ["saved"] = m_SavedPlaylists.Contains((self, playlist)), ["creator"] = UserJson(playlist.creator),
        };
    }

    JsonObject Playlists(IEnumerable<Playlist> playlists, User self)
    {
        return new JsonObject { ["playlists"] = new JsonArray(playlists.Select(list => (JsonNode)PlaylistJson(list, self)).ToArray()) };
    }
}
