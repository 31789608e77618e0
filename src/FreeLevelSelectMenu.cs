/*
 * Carousel for picking a level from the song list in the free-version song info. Left and right
 * moves wrap the index around that list and call UpdateSelection, which refreshes the labels,
 * cover art and arrow tints and marks the matching module in a rack object found by name.
 * Submitting closes this menu and any open pause or main menu, and can build a two-entry
 * connection sheet. It then sets a fallback that returns to the title screen and this menu, and
 * loads the chosen level.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FreeLevelSelectMenu : Menu<FreeLevelSelectMenu>, IMoveHandler, ISubmitHandler
{
    private int index;

    [SerializeField, LevelTagBitmaskDropdown]
    public int tags;

    public bool tzones;
    public Text levelname;
    public Text artistname;
    public Text bpm;
    public Text bestTime;
    public Text bestPrecision;

    public Image leftTri;
    public Image rightTri;
    public Image coverArt;

    public static void Show()
    {
        FreeLevelSelectMenu.Open(false);
    }

    public static void Hide()
    {
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        FreeLevelSelectMenu.Close(false);
    }

    /// <summary>
    /// Tint for unavailable arrows and inactive badges: white at 25% opacity.
    /// </summary>
    Color Faded
    {
        get
        {
            return new Color(1, 1, 1, 0.25f);
        }
    }

    void UpdateSelection()
    {
        // Re-runs the attached PlayAudioUI select handler, with no event data, on each index
        // change.
        this.GetComponent<PlayAudioUI>().OnSelect(null);

        string levelId = FreeVersionSongInfo.Instance.entries[index].levelId;
        var data = LevelDataHandler.GetLevelData(levelId);
        var save = SaveDataHandler.GetLevelSaveData(levelId);
        var entrySong = FreeVersionSongInfo.Instance.GetSong(levelId);

        var modules = GameObject.Find("Eurorack Big").GetComponentsInChildren<ModuleBehaviour>();

        foreach (var module in modules)
        {
            module.Selected = module.levelId == levelId;
        }

        // The arrows fade at the ends even though moves wrap; at index 0 the left arrow is faded.
        leftTri.color = index > 0 ? Color.white : Faded;
        rightTri.color = (index < FreeVersionSongInfo.Instance.entries.Length - 1) ? Color.white : Faded;
        levelname.text = data.name;
        artistname.text = data.author;
        bpm.text = entrySong.BPM;
        coverArt.sprite = entrySong.coverImage;

        if (!save.wasBeaten)
        {
            bestTime.text = "???";
            bestPrecision.text = "???";
        }
        else
        {
            // Turns seconds into minutes and two-digit seconds: 125.7 is cast to 125, which gives
            // 2:05.
            bestTime.text = $"{(int)save.completionTime/60}:{(int)save.completionTime%60:00}";
            // P0 shows a fraction as a whole percent, so 0.876 shows as about 88 percent.
            bestPrecision.text = $"{save.beatPrecisionAverage:P0}";
        }
    }

    void SetBadge(GameObject badge, bool active)
    {
        // Tints the badge's first Text, and its first Image if it has one, white or faded.
        badge.GetComponentInChildren<Text>().color = active ? Color.white : Faded;
        Image image = badge.GetComponentInChildren<Image>();
        if (image != null)
        {
            image.color = active ? Color.white : Faded;
        }
    }

    public override void OnBackPressed()
    {
        Hide();
    }

    public void OnMove(AxisEventData eventData)
    {
        switch (eventData.moveDir)
        {
            case MoveDirection.Left:
                // Adding the length before the modulo keeps the result non-negative. With 5
                // entries, index 0 goes to 4 rather than -1.
                index = (index - 1 + FreeVersionSongInfo.Instance.entries.Length) % FreeVersionSongInfo.Instance.entries.Length;
                UpdateSelection();
                break;

            case MoveDirection.Right:
                index = (index + 1) % FreeVersionSongInfo.Instance.entries.Length;
                UpdateSelection();
                break;
        }
    }

    public void OnSubmit(BaseEventData eventData)
    {
        // Hit.
        Hide();

        if (Menu<PauseMenu>.IsOpen)
        {
            SimpleMenu<PauseMenu>.Hide();
        }

        if (Menu<MainMenu>.IsOpen)
        {
            MainMenu.Hide();
        }

        // multiple levels temp
        if (tzones)
        {
            // Two connections to the same level, with third arguments 0 and 1, each get a
            // transition zone and become the user connection sheet.
            LevelConnectionSheet connectionSheet = new LevelConnectionSheet(false, new string[] { });
            LevelConnection connection = new LevelConnection(FreeVersionSongInfo.Instance.entries[index].levelId, "", 0);
            connection.InsertTransitionZone = true;
            connectionSheet.Connections.Add(connection);

            connection = new LevelConnection(FreeVersionSongInfo.Instance.entries[index].levelId, "", 1);
            connection.InsertTransitionZone = true;
            connectionSheet.Connections.Add(connection);
            connectionSheet.IgnoreDuringNextLevelLookupInTzone = false;
            GameManager.Instance.CurrentUserLevelConnectionSheet = connectionSheet;
        }

        // Set before loading, so the fallback handler loads the title screen, clears the overrides
        // and reopens the main menu and this menu.
        GameManager.Instance.LevelFallbackOverride = (currentId, targetId, exitTriggerPosition) =>
        {
            targetId = GameManager.Instance.titleScreenSceneId;
            GameManager.Instance.LoadLevel(currentId, targetId, exitTriggerPosition, GameManager.GameState.titlescreen);
            GameManager.Instance.ResetOverrides();
            MainMenu.Show();
            FreeLevelSelectMenu.Show();
        };

        GameManager.Instance.LevelFinishOverride = null;

        // The position argument is the main player's current position moved one unit down.
        GameManager.Instance.LoadLevel(LevelDataHandler.CurrentLevelData.id, FreeVersionSongInfo.Instance.entries[index].levelId, GameManager.Instance.MainPlayerRef.transform.position - Vector3.up, GameManager.GameState.playing);
        GameManager.Instance.ResumeGame();
    }

    /// <summary>
    /// Fills the labels once the menu is initialized, using the index as it stands.
    /// </summary>
    public override void OnAfterInitialized(bool preload = false)
    {
        UpdateSelection();
    }
}
