using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The runtime level editor, opened from the main menu on the template level and driven by its keys
/// and menus.
/// </summary>
public class LevelEditorTests : IDisposable
{
    static RuntimeLevelEditor Editor => GameManager.Instance.LevelEditorRef;

    static LevelObjectHandler Level => GameManager.Instance.ActiveLevelObjectHandler;

    static int Blocks => Level.gameObject.GetComponentsInChildren<LevelObject>(true).Length;

    static void OpenEditor(string persistent = null)
    {
        // An editor left from an earlier boot is closed first, so its static event handlers don't
        // outlive their game.
        CloseEditor();
        BootTests.Boot(persistent);
        // Any key dismisses the controller prompt before the menu can be clicked.
        Host.Execute("LeftShift");
        Host.Execute("click Level Editor");
        Host.RunUntil(() => GameManager.Instance.IsEditing() && Editor != null, 10);
    }

    public void Dispose()
    {
        CloseEditor();
    }

    /// <summary>Closes the editor while the game is still there, so it drops its handlers of the static events.</summary>
    static void CloseEditor()
    {
        // GameManager.Instance is null before the first boot. The step lets the close take effect.
        if (GameManager.Instance != null && Editor != null)
        {
            GameManager.Instance.CloseLevelEditor();
            Engine.Step();
        }
    }

    static void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            Host.Execute(command);
            // A tenth of a second after each command gives the UI time to react before the next
            // one.
            Host.Wait(0.1f);
        }
    }

    static string SaveAs(string name)
    {
        // The last Escape closes the editor's menu again. The file is named by the level's id, not
        // by the name typed.
        Run("Escape", "click Save Level", "type " + name, "click Confirm", "Escape");
        return Path.Combine(LevelDataHandler.UgcLevelDataFolderPath, Level.levelData.id + ".json");
    }

    [Fact]
    public void TheLevelEditorButtonOpensANewLevelOnTheTemplateAndNewLevelStartsOver()
    {
        OpenEditor();
        int templateBlocks = LevelDataHandler.GetLevelData(Scenes.EditorTemplateLevel).serializedLevelObjects.Count;

        Assert.Equal(Scenes.EditorTemplateLevel, Level.levelId);
        Assert.Equal(LevelData.LevelType.UserGenerated, Level.levelData.type);
        Assert.NotEqual(Scenes.EditorTemplateLevel, Level.levelData.id);
        Assert.Equal(templateBlocks, Blocks);
        Assert.True(Menu<LevelEditorUI>.IsOpen);

        Run("Return");
        // Return places one block at the cursor.
        Assert.Equal(templateBlocks + 1, Blocks);
        Run("Escape", "click New Level", "click Yes");
        Host.RunUntil(() => GameManager.Instance.IsEditing(), 10);

        Assert.Equal(templateBlocks, Blocks);
        Assert.Equal(LevelData.LevelType.UserGenerated, Level.levelData.type);
        // The new level saves with the music it plays.
        Assert.True(File.Exists(SaveAs("Fresh")));
    }

    [Fact]
    public void KeysPlaceRemoveCopyBlocksAndRotateTheLevel()
    {
        OpenEditor();
        int blocks = Blocks;
        var exit = Level.GetComponentInChildren<LevelFinishTrigger>().transform;
        Assert.Equal(new Vector3(4, 0, 0), exit.position);

        // The level turns about the origin, its ground from (1..3, 0, 0) to (0, 0, -1..-3), and
        // the cursor with it.
        Run("E");
        // A quarter turn maps (x, y, z) to (z, y, -x). The exit goes from (4, 0, 0) to (0, 0, -4),
        // and a cursor at (2, 1, 0) to (0, 1, -2).
        Assert.Equal(new Vector3(0, 0, -4), exit.position);
        Assert.Equal(new Vector3(0, 1, -2), Editor.CurrentCursorPosition);

        // Two placements and one X leave one new block, and any edit marks the level as work in
        // progress.
        Run("UpArrow", "Return", "RightArrow", "Return", "X");
        Assert.Equal(blocks + 1, Blocks);
        Assert.NotNull(Level.GetGameObjectAtPosition(new Vector3(0, 1, -1)));
        Assert.Equal(LevelData.LevelStatus.workInProgress, Level.levelData.status);

        // A selection drag over two ground blocks, then a stamp of the copy two cells aside.
        Run("B", "LeftArrow");
        // Held keys stay down across frames, unlike Run's single presses. Shift goes down a frame
        // before the arrow, and clearing the keys ends the drag.
        Engine.SetHeldKeys(new[] { KeyCode.LeftShift });
        Engine.Step();
        Engine.SetHeldKeys(new[] { KeyCode.LeftShift, KeyCode.DownArrow });
        Engine.Step();
        Engine.SetHeldKeys(new KeyCode[0]);
        Engine.Step();
        Run("RightArrow", "RightArrow", "Return");
        // The one block from before plus the two copied ones.
        Assert.Equal(blocks + 3, Blocks);
        Assert.NotNull(Level.GetGameObjectAtPosition(new Vector3(2, 0, -1)));
        Assert.NotNull(Level.GetGameObjectAtPosition(new Vector3(2, 0, -2)));

        // With the copy still held there is no single-block preview; the cursor turns all the same.
        Run("E");
        Assert.Equal(new Vector3(-4, 0, 0), exit.position);
        // The same quarter turn: the exit goes from (0, 0, -4) to (-4, 0, 0), and the cursor from
        // (2, 0, -2) to (-2, 0, -2).
        Assert.Equal(new Vector3(-2, 0, -2), Editor.CurrentCursorPosition);
    }

    [Fact]
    public void TimelinesAndFramesAreAddedAndDeletedOnTheSelectedTimeline()
    {
        OpenEditor();
        var timeline = Level.TimelinesDict[1].transform;
        // The labels' panel turned off and on again still follows the editor.
        Menu<LevelEditorUI>.Instance.gameObject.SetActive(false);
        Menu<LevelEditorUI>.Instance.gameObject.SetActive(true);

        Run("KeypadPlus");
        Assert.Equal(4, timeline.childCount);

        Run("PageDown", "KeypadPlus");
        Assert.Equal(1, Editor.CurrentTimeline);
        Assert.Equal(5, timeline.childCount);
        // Two H presses reach frame 2. KeypadMinus then deletes that frame, and the selection
        // steps back to frame 1.
        Run("H", "H");
        Assert.Equal(2, Editor.CurrentFrame);
        Run("KeypadMinus");
        Assert.Equal(4, timeline.childCount);
        Assert.Equal(1, Editor.CurrentFrame);
        Assert.Contains(Menu<LevelEditorUI>.Instance.GetComponentsInChildren<LevelEditorUICurrentTimeline>(), label => label.GetComponent<UnityEngine.UI.Text>().text == "Dynamic");

        // A locked timeline is skipped either way; with the only dynamic one locked, 0 stays.
        GameManager.Instance.LevelEditorConfig.Set("lockedTimelineIds", new[] { 1 });
        // With timeline 1 locked, no key can move the selection off timeline 0.
        Run("PageUp", "PageUp", "PageDown");
        Assert.Equal(0, Editor.CurrentTimeline);
    }

    [Fact]
    public void ThePaletteChangesByKeyAndByTheColourSchemeMenu()
    {
        OpenEditor();

        // The palette key changes both the level's saved name and the palette in use.
        Run("Alpha2");
        Assert.Equal("Dusk", Level.levelData.basePaletteName);
        Assert.Equal("Dusk", PaletteBehaviour.Instance.basePalette.name);

        Run("Space", "click LevelEditorColorSchemeSelectorMenu", "click Default");
        Assert.Equal("Default", Level.levelData.basePaletteName);
        Assert.False(Menu<LevelEditorColorSchemeSelectorMenu>.IsOpen);
    }

    [Fact]
    public void MusicTrackAndVariationChangeByKey()
    {
        OpenEditor();
        // As with the timeline label, the track label has to keep following after its panel is
        // re-enabled.
        Menu<LevelEditorUI>.Instance.gameObject.SetActive(false);
        Menu<LevelEditorUI>.Instance.gameObject.SetActive(true);

        Run("Alpha4", "Alpha6");

        Assert.Equal(1, Level.levelData.GetMusicLevelIndex());
        Assert.Equal(1f, Level.levelData.GetMusicProgression());
        Assert.Equal(1, Editor.CurrentMusicProgressionIndex);
        Assert.StartsWith("Drift", Menu<LevelEditorUI>.Instance.GetComponentInChildren<LevelEditorUICurrentMusicTrack>().GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void ATrackInAnotherMetreAsksForATimelineLengthThatFitsIt()
    {
        OpenEditor();

        Run("Space", "click LevelEditorMusicSelectionMenu");
        // A track in 3/4 opens the length menu instead of applying at once.
        Run("click Drift (3/4 @ 100 BPM)");
        Assert.True(Menu<LevelEditorTimelineLengthMenu>.IsOpen);
        var preview = Menu<LevelEditorUI>.Instance.GetComponentsInChildren<Canvas>().Single(canvas => canvas.GetComponent<ShowIfTimelineLengthMenuOpen>() != null);
        Assert.True(preview.enabled);
        // Keys move between the rows.
        Run("DownArrow");
        Assert.Equal("6", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponentInChildren<UnityEngine.UI.Text>().text);
        Run("click 6");
        // Choosing a length closes the preview along with the menu.
        Assert.False(preview.enabled);

        Assert.Equal(1, Level.levelData.GetMusicLevelIndex());
        Assert.Equal(6, Level.levelData.timelineLength);
        Assert.Equal(6, Editor.CurrentTimelineLength);
        // The dynamic timeline now holds as many frames as the chosen length.
        Assert.Equal(6, Level.TimelinesDict[1].transform.childCount);
    }

    [Fact]
    public void SavingRefusesAnEmptyNameAndWritesTheLevelUnderItsId()
    {
        OpenEditor();
        Run("Return");

        // "type" with no text leaves the name empty. The prompt stays open, and nothing is
        // written: not even the folder exists yet.
        Run("Escape", "click Save Level", "type", "click Confirm");
        Assert.True(Menu<TextInputMenu>.IsOpen);
        Assert.False(Directory.Exists(LevelDataHandler.UgcLevelDataFolderPath));
        Run("click Input", "type My Level", "click Confirm");

        var file = Path.Combine(LevelDataHandler.UgcLevelDataFolderPath, Level.levelData.id + ".json");
        Assert.True(File.Exists(file));
        Assert.False(Editor.IsDirty);
        var saved = Vectronom.API.Schema.LevelDef.Load(file);
        Assert.Equal("My Level", saved.title);
        // The template's blocks plus the one placed by Return.
        Assert.Equal(LevelDataHandler.GetLevelData(Scenes.EditorTemplateLevel).serializedLevelObjects.Count + 1, saved.level.serializedLevelObjects.Count);
    }

    [Fact]
    public void ASavedLevelIsListedAndLoadedAfterARestart()
    {
        // A fresh folder, so after the restart the Load menu lists only this level.
        var persistent = Path.Combine(Path.GetTempPath(), "editor-tests-" + Guid.NewGuid().ToString("N"));
        OpenEditor(persistent);
        // A frame more on timeline 1 than the timeline length.
        Run("Return", "Alpha2", "Alpha4", "PageDown", "KeypadPlus", "PageUp");
        SaveAs("Kept");
        string id = Level.levelData.id;

        OpenEditor(persistent);
        Run("Escape", "click Load Level");
        Assert.Single(Menu<LevelEditorLevelSelectMenu>.Instance.GetComponentsInChildren<LevelEditorLoadLevelButton>());
        Run("Return");
        Host.RunUntil(() => GameManager.Instance.IsEditing() && Level.levelId == id, 10);

        Assert.Equal("Kept", Level.levelData.name);
        Assert.NotNull(Level.GetGameObjectAtPosition(new Vector3(2, 1, 0)));
        Assert.Equal(5, Level.TimelinesDict[1].transform.childCount);
        Assert.Equal("Dusk", Level.levelData.basePaletteName);
        Assert.Equal(1, Level.levelData.GetMusicLevelIndex());
        Assert.Equal(4, Editor.CurrentTimelineLength);
    }

    [Fact]
    public void PlayTestingToTheExitReturnsToEditingReadyToUpload()
    {
        OpenEditor();
        SaveAs("Tested");
        Assert.False(Editor.IsReadyToUpload);

        Run("Tab");
        Assert.True(GameManager.Instance.IsPlaying());
        for (int i = 0; i < 4; i++)
        {
            // Each press waits for an early part of a beat, between 0.05 and 0.3 of it. Four moves
            // right cross from the start to the exit.
            Host.RunUntil(() => AudioManager.Instance.NormalizedBeatTime >= 0.05f && AudioManager.Instance.NormalizedBeatTime < 0.3f, 2);
            Host.Execute("RightArrow");
            Host.Wait(0.5f);
        }
        Host.RunUntil(() => GameManager.Instance.IsEditing(), 5);

        Assert.True(GameManager.Instance.IsEditing());
        Assert.True(Editor.IsReadyToUpload);
        Assert.False(Editor.IsDirty);
        // After the play-test the player stands back at the start.
        Assert.Equal(new Vector3(0, 1, 0), PlayerManager.Instance.MainPlayer.transform.position);
    }
}
