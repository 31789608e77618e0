/*
 * Checks how a LevelConnectionSheet resolves the level reached from a given level and exit index.
 * Sheets are built in two ways: from an ordered list of levels, where a true first argument routes
 * exits through TransitionZoneLevelId, or empty through ScriptableObject.CreateInstance with
 * connections added by hand. A lookup that finds no connection yields FallbackLevelId, or an empty
 * id once GoBackToMenuInsteadOfFallbackLevel is set. The last test registers its levels in
 * LevelDataHandler's shared dictionary and on GameManager.Instance, so it boots the game first.
 */
using UnityEngine;
using Xunit;

public class LevelConnectionSheetTests : GameFolders
{
    /// <summary>
    /// Builds a level that carries only an id, which is all these tests need of it.
    /// </summary>
    static LevelData Level(string id)
    {
        return new LevelData { id = id };
    }

    [Fact]
    public void EveryExitOfALevelLeadsToTheNextLevel()
    {
        // Chained from three levels without the transition zone: NewLevelId is the first level,
        // and any exit index of a level, here 0 or 2, maps to the next one in the list.
        var sheet = new LevelConnectionSheet(false, Level("a"), Level("b"), Level("c"));

        Assert.Equal("a", sheet.NewLevelId);
        Assert.Equal("b", sheet.GetTargetLevelId("a", 0));
        Assert.Equal("c", sheet.GetTargetLevelId("b", 2));
    }

    [Fact]
    public void TransitionZoneComesFirstUnlessOverridden()
    {
        var sheet = new LevelConnectionSheet(true, Level("a"), Level("b"));

        Assert.Equal(sheet.TransitionZoneLevelId, sheet.GetTargetLevelId("a", 1));
        // The third argument skips the transition zone and returns the next listed level directly.
        Assert.Equal("b", sheet.GetTargetLevelId("a", 1, true));
    }

    [Fact]
    public void WithoutAConnectionTheSheetGoesToTheFallbackLevelOrBackToTheMenu()
    {
        var sheet = ScriptableObject.CreateInstance<LevelConnectionSheet>();
        sheet.Connections.Add(new LevelConnection("a", "b", 0));

        // An unknown source level and a known level with an exit index that has no connection both
        // fall back.
        Assert.Equal(sheet.FallbackLevelId, sheet.GetTargetLevelId("unknown", 0));
        Assert.Equal(sheet.FallbackLevelId, sheet.GetTargetLevelId("a", 7));

        sheet.GoBackToMenuInsteadOfFallbackLevel = true;
        // With the flag set, the same misses return an empty id, which the test name ties to going
        // back to the menu.
        Assert.Equal("", sheet.GetTargetLevelId("unknown", 0));
        Assert.Equal("", sheet.GetTargetLevelId("a", 7));
        // Entering a level from nowhere still starts at the fallback level.
        Assert.Equal(sheet.FallbackLevelId, sheet.GetTargetLevelId("", 0));
    }

    [Fact]
    public void FirstOfTwoConnectionsFromTheSameExitWins()
    {
        var sheet = ScriptableObject.CreateInstance<LevelConnectionSheet>();
        sheet.Connections.Add(new LevelConnection("a", "first", 0));
        sheet.Connections.Add(new LevelConnection("a", "second", 0));

        // Connections are matched in insertion order, so the later duplicate for the same level
        // and exit is shadowed.
        Assert.Equal("first", sheet.GetTargetLevelId("a", 0));
    }

    [Fact]
    public void AHubFindsItsPortalToALevelBehindTheLaterOfTwoExits()
    {
        // Boots first because the lookup goes through GameManager.Instance and LevelDataHandler's
        // shared dictionary.
        BootTests.Boot();
        var hub = new LevelData { id = "h", type = LevelData.LevelType.hub };
        // The hub holds one serialized object at (5, 0, 3), and the assertion expects that spot as
        // the anchor.
        hub.serializedLevelObjects.Add(new LevelData.SerializedLevelObject(4, 0, 0, new Vector3(5, 0, 3), "0"));
        var sheet = ScriptableObject.CreateInstance<LevelConnectionSheet>();
        sheet.Connections.Add(new LevelConnection("h", "a", 0));
        sheet.Connections.Add(new LevelConnection("a", "b", 0));
        // Level a has two exits, exit 0 to b and exit 1 to c, so reaching c from the hub means
        // following a's later exit.
        sheet.Connections.Add(new LevelConnection("a", "c", 1));
        foreach (var level in new[] { hub, Level("a"), Level("b"), Level("c") })
        {
            LevelDataHandler.LevelDataDict.Add(level.id, level);
        }
        GameManager.Instance.CurrentUserLevelConnectionSheet = sheet;

        // Coming back from c, the hub is placed on the portal that leads there through a.
        Assert.Equal(new Vector3(5, 0, 3), GameManager.Instance.GetSceneAnchorPosition("c", "h"));
    }
}
