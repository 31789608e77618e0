using Xunit;

public class SaveFileTests : GameFolders
{
    static SaveData ReadSaveFile()
    {
        return SaveData.Load(SaveDataHandler.SaveDataFilename);
    }

    [Fact]
    public void ProgressIsReadBackFromTheSaveFile()
    {
        var progress = SaveDataHandler.saveData;
        progress.SetFlag("met_the_guide");
        var level = SaveDataHandler.GetLevelSaveData("level-1");
        level.wasBeaten = true;
        level.completionTime = 42.5f;
        level.badgeNoDeath = true;
        progress.lastLevelVisitedId = "level-2";
        progress.totalDeaths = 3;
        progress.Save();

        var loaded = ReadSaveFile();

        Assert.True(loaded.GetFlag("met_the_guide"));
        Assert.False(loaded.GetFlag("never_set"));
        var loadedLevel = loaded.GetLevelSaveData("level-1");
        Assert.True(loadedLevel.wasBeaten);
        Assert.Equal(42.5f, loadedLevel.completionTime);
        Assert.True(loadedLevel.GetBadge(LevelSaveData.BadgeType.NoDeath));
        Assert.Equal("level-2", loaded.ContinueLevelId);
        Assert.Equal(3, loaded.totalDeaths);
    }

    [Fact]
    public void LevelWithoutRecordKeepsNoRecordThroughTheFile()
    {
        // Visiting a level without finishing it leaves infinite time and max deaths as "no record".
        SaveDataHandler.GetLevelSaveData("visited-only");
        SaveDataHandler.saveData.Save();

        var level = ReadSaveFile().GetLevelSaveData("visited-only");

        Assert.False(level.wasBeaten);
        Assert.Equal(float.PositiveInfinity, level.completionTime);
        Assert.Equal(int.MaxValue, level.totalNumberOfDeaths);
    }
}
