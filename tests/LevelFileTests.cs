using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class LevelFileTests : GameFolders
{
    static string LevelFile(string fileName)
    {
        return Path.Combine(LevelDataHandler.LevelDataFolderPath, fileName + "." + LevelData.FileExtension);
    }

    [Fact]
    public void SavedLevelIsFoundByItsId()
    {
        var level = new LevelData { name = "First Steps", type = LevelData.LevelType.hub, anchorPoint = new Vector3(1, 0, -2) };
        level.serializedLevelObjects.Add(new LevelData.SerializedLevelObject(4, 1, 2, new Vector3(3, 1, -5), "exit"));
        level.Save(LevelFile(level.id));

        var found = LevelDataHandler.GetLevelData(level.id);

        Assert.Equal("First Steps", found.name);
        Assert.Equal(LevelData.LevelType.hub, found.type);
        Assert.Equal((1f, 0f, -2f), (found.anchorPoint.x, found.anchorPoint.y, found.anchorPoint.z));
        var block = Assert.Single(found.serializedLevelObjects);
        Assert.Equal((4, 1, 2, 3, 1, -5, "exit"), (block.typeId, block.timeline, block.frame, block.x, block.y, block.z, block.data));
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

    [Fact]
    public void MissingOrBrokenLevelFileGivesNoLevel()
    {
        Assert.Null(LevelDataHandler.GetLevelData("no-such-level"));

        Directory.CreateDirectory(LevelDataHandler.LevelDataFolderPath);
        File.WriteAllText(LevelFile("broken"), "{ \"id\": \"broken\", \"name\": ");
        Assert.Null(LevelDataHandler.GetLevelData("broken"));
    }
}
