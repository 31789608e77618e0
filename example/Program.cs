// The host: plays Unity's part for the game's scripts (see README.md).
using System;

public static class Program
{
    public static int Main(string[] args)
    {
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
