/*
 * Tests the community features against a local API server: each test boots the game with
 * `Scenes.ApiRoot` pointed at that server, drives menus and the editor through `Host` commands,
 * and checks the outcome both on screen and through the API. The constructor redirects the root
 * before booting, so the scene's API manager talks only to this server. Dispose undoes that after
 * closing any open editor. `Run` advances game frames until a task completes, so API calls made
 * from the test and the game's own frame work progress together.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Vectronom.API;
using Vectronom.API.Schema;
using Xunit;

/// <summary>
/// Boots the game against its own community API stand-in on a free port; the game scene signs in through
/// its sign-in stand-in.
/// </summary>
public class CommunityTests : IDisposable
{
    /// <summary>
    /// Port 0 lets the server take any free port; its address is read back through `Root`.
    /// </summary>
    readonly CommunityApiServer server = new CommunityApiServer(0);
    /// <summary>
    /// Field initializers run before the constructor body, so this keeps the root in use before the
    /// test, which Dispose puts back.
    /// </summary>
    readonly string apiRoot = Scenes.ApiRoot;

    public CommunityTests()
    {
        // This must come before `Host.Boot`, or the booted scene would sign in against the
        // previous root.
        Scenes.ApiRoot = server.Root;
        Engine.Reset();
        // A new persistent folder named by a fresh GUID keeps each test's save and downloaded
        // levels apart from every other run.
        Engine.SetPaths(Path.Combine(AppContext.BaseDirectory, "Assets"), Path.Combine(Path.GetTempPath(), "community-tests-" + Guid.NewGuid().ToString("N")));
        LevelDataHandler.RefreshAll();
        SaveDataHandler.ClearSaveData();
        Host.Boot();
        // The same first key press the other tests send after booting, before they click main-menu
        // buttons such as Community Levels.
        Host.Execute("Return");
    }

    public void Dispose()
    {
        // The editor drops its handlers of the static events while the game is still there.
        if (GameManager.Instance != null && GameManager.Instance.LevelEditorRef != null)
        {
            GameManager.Instance.CloseLevelEditor();
            // One engine frame lets the close complete before the root is restored and the server
            // shut down.
            Engine.Step();
        }
        Scenes.ApiRoot = apiRoot;
        server.Dispose();
    }

    static T Run<T>(Task<T> task)
    {
        // Steps frames for up to 10 seconds until the task finishes; a faulted task makes `Result`
        // throw, which fails the test.
        Host.RunUntil(() => task.IsCompleted, 10);
        return task.Result;
    }

    /// <summary>
    /// Each read waits again on the manager's API task, so it works both before and after sign-in
    /// has finished.
    /// </summary>
    static APIState Api => Run(APIManager.Instance.API);

    /// <summary>A level on the server as the game uploads it, from one of its level files.</summary>
    static int Upload(string levelId)
    {
        // Returns the server-assigned id; the game loads such a level under "user-generated-" plus
        // this id.
        return Run(Api.CreateLevel(new LevelDef(LevelDataHandler.GetLevelData(levelId)))).id;
    }

    /// <summary>The labels of the top menu under the named object, as `show` prints them.</summary>
    static string[] Labels(string name, string label)
    {
        // Only the first open menu is searched, and a text counts only if both its own name and
        // its parent's name match, so labels of other entries are skipped.
        return Host.OpenMenus()[0].GetComponentsInChildren<Text>().Where(text => text.name == label && text.transform.parent.name == name).Select(text => text.text).ToArray();
    }

    /// <summary>The level's exit, as the player reaches it.</summary>
    static void FinishLevel()
    {
        // Calls the trigger directly with no player, standing in for walking to the exit; the
        // three-second wait covers the following load.
        GameManager.Instance.ActiveLevelObjectHandler.GetComponentInChildren<LevelFinishTrigger>().Trigger(null);
        Host.Execute("wait 3");
    }

    /// <summary>A level made in the editor, saved under the name, play-tested to its exit and uploaded.</summary>
    static void UploadFromTheEditor(string name)
    {
        Host.Execute("click Level Editor");
        Host.RunUntil(() => GameManager.Instance.IsEditing() && GameManager.Instance.LevelEditorRef != null, 10);
        foreach (var command in new[] { "Escape", "click Save Level", "type " + name, "click Confirm", "Escape", "Tab" })
        {
            Host.Execute(command);
            // A short pause after each command lets the menu it opens become ready for the next
            // click or key.
            Host.Wait(0.1f);
        }
        for (int i = 0; i < 4; i++)
        {
            // Waits until the beat is between 5% and 30% of its length, so each RightArrow lands
            // early on a beat and counts as a move.
            Host.RunUntil(() => AudioManager.Instance.NormalizedBeatTime >= 0.05f && AudioManager.Instance.NormalizedBeatTime < 0.3f, 2);
            Host.Execute("RightArrow");
            Host.Wait(0.5f);
        }
        // The play-test has ended once the game is back in editing, and only then can Escape open
        // the menu that has Upload Level.
        Host.RunUntil(() => GameManager.Instance.IsEditing(), 5);
        Host.Execute("Escape");
        Host.Execute("click Upload Level");
        Host.Execute("wait 1");
    }

    [Fact]
    public void UploadsAPlayTestedLevelFromTheEditor()
    {
        UploadFromTheEditor("Hop Skip");

        // `Single` also checks that the upload happened exactly once.
        var recent = Run(Api.GetRecentLevels()).levels.Single();
        Assert.Equal("Hop Skip", recent.title);
        Assert.Equal(Api.Self.nick, recent.creator.nick);
        // Downloading the level and finding objects shows that its content was sent, not only its
        // title.
        Assert.NotEmpty(Run(recent.Get()).level.serializedLevelObjects);
        Assert.False(Menu<SpinnerMenu>.IsOpen);
    }

    [Fact]
    public void AFailedUploadIsNotReportedAsUploaded()
    {
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            // With the server gone, every request the upload makes fails.
            server.Dispose();
            UploadFromTheEditor("Hop Skip");
        }
        finally
        {
            // Restored in `finally` so console output reaches its usual target even if the upload
            // throws.
            Console.SetOut(console);
        }

        Assert.DoesNotContain("successfully uploaded", log.ToString());
        Assert.False(Menu<SpinnerMenu>.IsOpen);
    }

    [Fact]
    public void SignsInAndUnlocksTheAchievementOfAMappedFlag()
    {
        var backend = (SignInBackend)APIManager.Instance.Backend;

        Assert.True(APIManager.Instance.IsAuthenticated);
        Assert.Equal(backend.Nick, Api.Self.nick);

        SaveDataHandler.saveData.SetFlag("FreeTempoPromptShown");
        // Only the second flag has a mapped achievement, so the list holds exactly one entry.
        SaveDataHandler.saveData.SetFlag("GameBeaten");
        Assert.Equal(new[] { "GAME_BEATEN" }, backend.Achievements);
    }

    [Fact]
    public void SignsInWithABackendAssignedAfterAwakeFoundNone()
    {
        var manager = new GameObject("APIManager").AddComponent<APIManager>();
        manager.Root = server.Root;
        // Turning the component off and on again runs its enable step after the backend has been
        // set, which is the case where `Awake` ran with no backend.
        manager.enabled = false;
        manager.Backend = new SignInBackend();
        manager.enabled = true;

        Assert.Equal(((SignInBackend)manager.Backend).Nick, Run(manager.API).Self.nick);
    }

    [Fact]
    public void BrowsesRecentLevelsListsAndOwnLevels()
    {
        // The server holds the level and a list containing it before the menu opens, so the menu's
        // first load shows them.
        int level = Upload("level-02");
        var list = Run(Api.GetPlaylist(Run(Api.CreatePlaylist(new PlaylistDef("Favourites"))).id));
        Run(list.AddLevel(level));

        Host.Execute("click Community Levels");
        Host.Execute("wait 0.5");
        Assert.Equal(new[] { "Favourites" }, Labels("PlaylistButton(Clone)", "Name"));

        Host.Execute("click Tab ExploreLevels");
        Host.Execute("wait 0.5");
        Assert.Equal(new[] { "Second Steps" }, Labels("PlaylistViewerEntry(Clone)", "Level Name"));

        Host.Execute("click Tab ExploreLists");
        Host.Execute("wait 0.5");
        // Opening the list's own button switches the menu into its playlist view.
        Host.Execute("click ExploreLists/Entries/Content/PlaylistButton(Clone)");
        Host.Execute("wait 0.5");
        Assert.Equal(CommunityLevelsMenu.CommunityView.PlaylistView, Menu<CommunityLevelsMenu>.Instance.CurrentView);
        Assert.Equal(new[] { "Favourites" }, Labels("PlaylistView", "Playlist Name"));
        Assert.Equal(new[] { "Second Steps" }, Labels("PlaylistViewerEntry(Clone)", "Level Name"));

        Host.Execute("click Tab MyLevels");
        Host.Execute("wait 0.5");
        // The uploaded level is listed as the user's own because the same signed-in account
        // uploaded it.
        Assert.Equal(new[] { "Second Steps" }, Labels("PlaylistViewerEntry(Clone)", "Level Name"));
    }

    [Fact]
    public void PlaysACommunityLevelToItsExitAndReturnsToTheCommunityMenu()
    {
        // The editor's levels keep their static blocks untimed, on the level itself.
        int level = Upload(Scenes.EditorTemplateLevel);
        Host.Execute("click Community Levels");
        // A second play starts at the level's start again, not where the first one ended.
        for (int play = 0; play < 2; play++)
        {
            Host.Execute("click Tab ExploreLevels");
            Host.Execute("wait 0.5");

            Host.Execute("click PlaylistViewerEntry(Clone)");
            Host.Execute("wait 3");
            // Everything from " frame" on is cut off, so a changing frame counter cannot break the
            // comparison.
            Assert.Equal("state=playing level=user-generated-" + level, Host.Status().Substring(0, Host.Status().IndexOf(" frame")));
            Assert.False(Menu<CommunityLevelsMenu>.IsOpen);

            for (int i = 0; i < 4; i++)
            {
                Host.RunUntil(() => AudioManager.Instance.NormalizedBeatTime >= 0.05f && AudioManager.Instance.NormalizedBeatTime < 0.3f, 2);
                Host.Execute("RightArrow");
                Host.Wait(0.5f);
            }
            Host.Execute("wait 3");
            // Reaching the exit ends play and goes back to the title with the community menu open
            // again.
            Assert.Equal(GameManager.GameState.titlescreen, GameManager.Instance.CurrentState);
            Assert.EndsWith("menu=CommunityLevelsMenu", Host.Status());
        }
    }

    [Fact]
    public void PlaysAPlaylistThroughAndReturnsToTheCommunityMenu()
    {
        int first = Upload("level-01"), second = Upload("level-02");
        var list = Run(Api.GetPlaylist(Run(Api.CreatePlaylist(new PlaylistDef("Both"))).id));
        // Levels are added in this order, and Play All is expected to play them in the same order.
        Run(list.AddLevel(first));
        Run(list.AddLevel(second));
        Host.Execute("click Community Levels");
        Host.Execute("wait 0.5");
        Host.Execute("click PlaylistButton(Clone)");
        Host.Execute("wait 0.5");

        Host.Execute("click Play All");
        Host.Execute("wait 3");
        Assert.Equal("user-generated-" + first, GameManager.Instance.ActiveLevelObjectHandler.levelId);
        FinishLevel();
        // Finishing the first level goes straight on to the second while the game stays in the
        // playing state.
        Assert.Equal("user-generated-" + second, GameManager.Instance.ActiveLevelObjectHandler.levelId);
        Assert.Equal(GameManager.GameState.playing, GameManager.Instance.CurrentState);
        FinishLevel();
        Assert.Equal("title", GameManager.Instance.ActiveLevelObjectHandler.levelId);
        Assert.EndsWith("menu=CommunityLevelsMenu", Host.Status());
    }

    [Fact]
    public void ALoadLeftByBackDoesNotHideTheSpinnerOfALaterLoad()
    {
        Host.Execute("click Community Levels");
        Host.Execute("wait 0.5");
        var spinner = Menu<CommunityLevelsMenu>.Instance.Spinner;
        var left = new TaskCompletionSource<bool>();
        var later = new TaskCompletionSource<bool>();

        // This load belongs to the menu instance that Escape leaves; it is finished only after a
        // second load has started.
        spinner.ShowWhile(left.Task);
        Host.Execute("Escape");
        Host.Execute("click Community Levels");
        Host.Execute("wait 0.5");
        spinner.ShowWhile(later.Task);
        left.SetResult(true);
        Host.Execute("wait 0.1");

        // The spinner stays visible because the later load is still pending, even though the
        // earlier one has finished.
        Assert.True(spinner.gameObject.activeSelf);
        later.SetResult(true);
        Host.Execute("wait 0.1");
        Assert.False(spinner.gameObject.activeSelf);
    }

    [Fact]
    public void CreatesANamedPlaylistAndListsItAsOwn()
    {
        Host.Execute("click Community Levels");
        Host.Execute("wait 0.5");

        Host.Execute("click Create Playlist");
        Host.Execute("type Road Trip");
        Host.Execute("click TextInputMenu.OnConfirmPressed");
        Host.Execute("wait 0.5");

        // `Single` checks that confirming the text input created exactly one playlist.
        var created = Run(Api.Self.GetCreatedPlaylists()).playlists.Single();
        Assert.Equal("Road Trip", created.title);
        Assert.Equal(new[] { "Road Trip" }, Labels("PlaylistButton(Clone)", "Name"));
    }

    [Fact]
    public void FeaturedCarouselLeadsWithRecentlyUploadedLevels()
    {
        int level = Upload("level-02");
        var list = Run(Api.GetPlaylist(Run(Api.CreatePlaylist(new PlaylistDef("Road Trip"))).id));
        Run(list.AddLevel(level));
        Host.Execute("click Featured Levels");
        Host.Execute("wait 0.5");

        Assert.Equal(new[] { "Recently Uploaded Levels" }, Labels("Viewer", "Playlist Name"));
        Assert.Equal(new[] { "Second Steps" }, Labels("PlaylistViewerEntry(Clone)", "Level Name"));
        // The recent-levels page is at the carousel's right end, so there is nothing further to
        // its right.
        Assert.False(Menu<FeaturedLevelsMenu>.Instance.rightTri.interactable);

        // A playlist that holds levels is featured after it; Next goes back, and Play All plays it.
        Host.Execute("click Previous");
        Host.Execute("wait 0.5");
        Assert.Equal(new[] { "Road Trip" }, Labels("Viewer", "Playlist Name"));
        Assert.False(Menu<FeaturedLevelsMenu>.Instance.leftTri.interactable);
        Host.Execute("click Next");
        Host.Execute("wait 0.5");
        Assert.Equal(new[] { "Recently Uploaded Levels" }, Labels("Viewer", "Playlist Name"));
        Host.Execute("click Previous");
        Host.Execute("wait 0.5");
        Host.Execute("click Play All");
        Host.Execute("wait 3");
        Assert.Equal("user-generated-" + level, GameManager.Instance.ActiveLevelObjectHandler.levelId);
    }

    [Fact]
    public void AnUnknownLevelIdLeavesTheMenusOpen()
    {
        Upload("level-02");
        Host.Execute("click Community Levels");
        Host.Execute("click Tab ExploreLevels");
        Host.Execute("wait 0.5");

        // Sets the entry's level id to 99, which the server does not hold, so loading it fails.
        Host.Execute("inspect PlaylistViewerEntry(Clone) PlaylistViewerEntry.Level.id 99");
        Host.Execute("click PlaylistViewerEntry(Clone)");
        Host.Execute("wait 1");

        Assert.EndsWith("menu=CommunityLevelsMenu", Host.Status());
        Assert.Equal(GameManager.GameState.titlescreen, GameManager.Instance.CurrentState);
        // The failed load leaves no cached data under that id.
        Assert.False(LevelDataHandler.LevelDataDict.ContainsKey("user-generated-99"));

        // The list's Play All starts with the same level.
        Host.Execute("click Play All");
        Host.Execute("wait 1");
        Assert.EndsWith("menu=CommunityLevelsMenu", Host.Status());
        Assert.Equal(GameManager.GameState.titlescreen, GameManager.Instance.CurrentState);
    }
}
