// The host: plays Unity's part for the game's scripts (see README.md).
using System;

public static class Program
{
    public static int Main(string[] args)
    {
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
}
