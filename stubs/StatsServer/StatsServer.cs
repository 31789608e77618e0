// Stand-in for the stats web service that SessionTracker reports to: a small HTTP server on 127.0.0.1 that keeps what it is sent in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

/// <summary>
/// Answers beginSession with a new session id, records logEvent, and answers getHighscore with the
/// shortest LevelStart-to-LevelFinish time, in whole seconds, that a session logged for the level
/// (not found while there is none). Prints each request it gets.
/// </summary>
public sealed class StatsServer : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    private readonly List<string> requests = new List<string>();
    private readonly List<NameValueCollection> events = new List<NameValueCollection>();
    private int sessions;

    /// <summary>Port 0 takes a free port.</summary>
    public StatsServer(int port)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Root = $"http://127.0.0.1:{port}/";
        listener.Prefixes.Add(Root);
        listener.Start();
        Task.Run(Serve);
    }

    public string Root { get; }

    /// <summary>Each request's path and query, in the order they came.</summary>
    public string[] Requests
    {
        get { lock (requests) return requests.ToArray(); }
    }

    public void Dispose()
    {
        listener.Close();
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception) when (!listener.IsListening)
            {
                return;
            }
            string request = context.Request.Url.PathAndQuery;
            Console.WriteLine("Stats server: GET " + request);
            string answer;
            lock (requests)
            {
                requests.Add(request);
                answer = Answer(context.Request.Url.Segments.Last(), context.Request.QueryString);
            }
            context.Response.StatusCode = answer == null ? 404 : 200;
            byte[] body = Encoding.UTF8.GetBytes(answer ?? "");
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    private string Answer(string name, NameValueCollection query)
    {
        switch (name)
        {
            case "beginSession":
                return (++sessions).ToString(CultureInfo.InvariantCulture);
            case "logEvent":
                events.Add(query);
                return "OK";
            case "getHighscore":
                string levelId = query["levelid"];
                var times = new List<int>();
                var starts = new Dictionary<string, DateTime>();
                foreach (var logged in events.Where(logged => logged["LevelID"] == levelId))
                {
                    DateTime time = DateTime.ParseExact(logged["Timestamp"], "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                    if (logged["EventType"] == "LevelStart")
                        starts[logged["SessionID"]] = time;
                    else if (logged["EventType"] == "LevelFinish" && starts.Remove(logged["SessionID"], out DateTime start))
                        times.Add((int)(time - start).TotalSeconds);
                }
                // A level no session has finished has no highscore: not found.
                if (times.Count == 0)
                    return null;
                return JsonSerializer.Serialize(new Dictionary<string, object> { ["levelId"] = levelId, ["time"] = times.Min() });
            default:
                return null;
        }
    }
}
