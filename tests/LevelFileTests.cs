/*
 * Exercises LevelDataHandler's loading of level files from LevelDataFolderPath, both on a
 * background thread that raises OnAllLevelDataLoaded and synchronously through LoadAllLevelData.
 * Files are written with LevelData.Save under names built by LevelFile. The tests then check that
 * levels are keyed by the id stored inside the file, not the file name, and that loading completes
 * past an unreadable file.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

public class LevelFileTests : GameFolders
{
    static string LevelFile(string fileName)
    {
        // Joins the level folder, the given name and LevelData.FileExtension, so "readable"
        // becomes readable.<extension> inside that folder.
        return Path.Combine(LevelDataHandler.LevelDataFolderPath, fileName + "." + LevelData.FileExtension);
    }

    [Fact]
    public void BackgroundLoadOfTheFolderKeysLevelsByTheIdInTheFile()
    {
        var level = new LevelData { name = "Renamed" };
        level.Save(LevelFile("file-name-is-not-the-id"));
        // Lets the test thread block until the event handler sets it; Wait returns false if that
        // does not happen within 10 seconds.
        using var loaded = new ManualResetEventSlim();
        string[] labels = null;
        Action onLoaded = () => { labels = LevelDataHandler.LevelLabels; loaded.Set(); };
        LevelDataHandler.OnAllLevelDataLoaded += onLoaded;
        try
        {
            // As the Preloader starts it.
            LevelDataHandler.LoadAllLevelDataInThread();
            Assert.True(loaded.Wait(TimeSpan.FromSeconds(10)));
        }
        finally
        {
            // Unsubscribed in finally, so a timed-out load does not leave the handler on the
            // static event for later tests.
            LevelDataHandler.OnAllLevelDataLoaded -= onLoaded;
        }

        Assert.Equal("Renamed", LevelDataHandler.GetLevelData(level.id).name);
        // A listener of the event finds the load finished.
        Assert.Equal(new[] { "Renamed" }, labels);
    }

    [Fact]
    public void LoadingFinishesWithoutTheFolderAndPastAFileThatIsNoLevel()
    {
        // Loaded before anything is saved into the folder, and AllDataLoaded must still end true.
        LevelDataHandler.LoadAllLevelData();
        Assert.True(LevelDataHandler.AllDataLoaded);

        var level = new LevelData { name = "Readable" };
        level.Save(LevelFile("readable"));
        // A file with the level extension but non-level text; the load must skip it and still
        // register the readable level.
        File.WriteAllText(LevelFile("broken"), "not a level");
        LevelDataHandler.LoadAllLevelData();

        Assert.True(LevelDataHandler.AllDataLoaded);
        Assert.True(LevelDataHandler.LevelDataDict.ContainsKey(level.id));
    }
}
