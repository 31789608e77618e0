using System;
using System.IO;
using System.Threading;
using Xunit;

public class LevelFileTests : GameFolders
{
    static string LevelFile(string fileName)
    {
        return Path.Combine(LevelDataHandler.LevelDataFolderPath, fileName + "." + LevelData.FileExtension);
    }

    [Fact]
    public void BackgroundLoadOfTheFolderKeysLevelsByTheIdInTheFile()
    {
        var level = new LevelData { name = "Renamed" };
        level.Save(LevelFile("file-name-is-not-the-id"));
        using var loaded = new ManualResetEventSlim();
        Action onLoaded = () => loaded.Set();
        LevelDataHandler.OnAllLevelDataLoaded += onLoaded;
        try
        {
            // As the Preloader starts it.
            LevelDataHandler.LoadAllLevelDataInThread();
            Assert.True(loaded.Wait(TimeSpan.FromSeconds(10)));
        }
        finally
        {
            LevelDataHandler.OnAllLevelDataLoaded -= onLoaded;
        }

        Assert.Equal("Renamed", LevelDataHandler.GetLevelData(level.id).name);
    }
}
