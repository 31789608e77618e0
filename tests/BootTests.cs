using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
    /// <summary>Boots with fresh folders; beforeBoot runs once they are set, as the save of an earlier run.</summary>
    internal static void Boot(string persistent = null, Action beforeBoot = null)
    {
        Engine.Reset();
        persistent ??= Path.Combine(Path.GetTempPath(), "boot-tests-" + Guid.NewGuid().ToString("N"));
        Engine.SetPaths(Path.Combine(AppContext.BaseDirectory, "Assets"), persistent);
        LevelDataHandler.RefreshAll();
        SaveDataHandler.ClearSaveData();
        beforeBoot?.Invoke();
        Host.Boot();
    }

    [Fact]
    public void BootsToTheTitleLevelWithTheMainMenu()
    {
        Boot();

        var level = GameManager.Instance.ActiveLevelObjectHandler;
        Assert.Equal(GameManager.GameState.titlescreen, GameManager.Instance.CurrentState);
        Assert.Equal("title", level.levelId);
        Assert.Equal(LevelDataHandler.GetLevelData("title").serializedLevelObjects.Count, level.gameObject.GetComponentsInChildren<LevelObject>(true).Length);
        Assert.True(Menu<MainMenu>.IsOpen);
        Assert.Contains("state=titlescreen level=title", Host.Status());
    }

    [Fact]
    public void ALevelScheduledForPreloadingIsBuiltBehindTheTitle()
    {
        Boot();
        Host.Wait(1);

        // Not on the connection sheet, so the boot did not build it; as a community level is preloaded.
        GameManager.Instance.SchedulePreloading("markers");
        Host.Wait(1);

        Assert.False(GameManager.Instance.IsCreatingLevel);
        Assert.Contains(Resources.FindObjectsOfTypeAll<LevelObjectHandler>(), h => h.name == "Level_markers");
    }
}
