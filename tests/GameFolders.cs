using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in and the game's handlers keep static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Gives each test fresh Assets and persistent folders, a reset engine, an empty save and no cached
/// levels.
/// </summary>
public abstract class GameFolders : IDisposable
{
    readonly string root;

    protected string AssetsDir => Path.Combine(root, "Assets");

    protected GameFolders()
    {
        root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(AssetsDir);
        Directory.CreateDirectory(Path.Combine(root, "persistent"));
        Engine.Reset();
        Engine.SetPaths(AssetsDir, Path.Combine(root, "persistent"));
        SaveDataHandler.ClearSaveData();
        LevelDataHandler.RefreshAll();
    }

    public void Dispose()
    {
        Directory.Delete(root, true);
    }
}
