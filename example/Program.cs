// The host: plays Unity's part for the game's scripts (see README.md).
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        using var server = StartApiServer();
        // The integrations' settings: the stats server stand-in runs in the host on GAME_STATS_PORT (0: a free
        // port); GAME_UDP_PORT and GAME_SERIAL_PORT name a UDP listener and a pseudo-terminal on this machine.
        var stats = new StatsServer(int.Parse(Environment.GetEnvironmentVariable("GAME_STATS_PORT") ?? "0"));
        Scenes.StatsRoot = stats.Root;
        Scenes.UdpPort = int.Parse(Environment.GetEnvironmentVariable("GAME_UDP_PORT") ?? "0");
        Scenes.SerialPortName = Environment.GetEnvironmentVariable("GAME_SERIAL_PORT");
        Host.Boot();
        Console.WriteLine(Host.Status());
        string line;
        while ((line = Console.ReadLine()) != null && Host.Execute(line))
        {
            Console.WriteLine(Host.Status());
            if (Host.EditorStatus() != null)
            {
                Console.WriteLine(Host.EditorStatus());
            }
        }
        // The player writes PlayerPrefs to disk when it quits.
        UnityEngine.PlayerPrefs.Save();
        return 0;
    }

    /// <summary>The community API stand-in on the port of Scenes.ApiRoot, or on a free one if another program holds it.</summary>
    static CommunityApiServer StartApiServer()
    {
        CommunityApiServer server;
        try
        {
            server = new CommunityApiServer(new Uri(Scenes.ApiRoot).Port);
        }
        catch (System.Net.HttpListenerException e)
        {
            server = new CommunityApiServer(0);
            UnityEngine.Debug.LogWarningFormat("Port of {0} in use ({1}); community API stand-in on {2}", Scenes.ApiRoot, e.Message, server.Root);
            Scenes.ApiRoot = server.Root;
        }
        return server;
    }
}
