/*
 * Starts play on a LevelConnectionSheet, either the one set in the Inspector or one rebuilt from
 * all user-generated levels when pressed. It clears GameManager overrides and records the sheet as
 * the current user sheet. It then loads the sheet's first level below the main player or, if that
 * level is already active, resumes in playing state and restarts the audio loop. Last, it closes
 * the parent menu, hides the main menu and can show the speedrun timer.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Generic button that loads a level based on a given connection sheet.
/// </summary>
public class PlayLevelConnectionSheetButton : GenericButton
{
    [SerializeField]
    private LevelConnectionSheet connectionSheet;

    [SerializeField]
    private bool generateSheetFromUserLevels;

    /// <summary>
    /// A public field, so it is both serialized and settable from code; when true, each press
    /// activates the speedrun timer's GameObject.
    /// </summary>
    public bool StartSpeedrunTimer;

    public LevelConnectionSheet ConnectionSheet => connectionSheet;

    private void LoadConnectionSheet()
    {
        if (generateSheetFromUserLevels)
        {
            // This replaces the Inspector sheet, so each press rebuilds it from freshly loaded
            // user-generated level data.
            connectionSheet = GetAllUserLevelsAsConnectionSheet();
        }

        if (connectionSheet == null)
        {
            // This returns before any game state changes, so a missing sheet leaves menus and
            // levels as they were.
            Debug.LogErrorFormat("No {0} has been assigned.", typeof(LevelConnectionSheet));
            return;
        }

        Singleton<GameManager>.Instance.ResetOverrides();
        Singleton<GameManager>.Instance.CurrentUserLevelConnectionSheet = connectionSheet;
        // An already active first level is not reloaded; the game resumes in playing state
        // instead.
        if (!Singleton<GameManager>.Instance.IsLevelActive(connectionSheet.NewLevelId))
        {
            Singleton<GameManager>.Instance.LoadLevel(string.Empty, connectionSheet.NewLevelId, Singleton<GameManager>.Instance.MainPlayerRef.transform.position - Vector3.up, GameManager.GameState.playing);
        }
        else
        {
            Singleton<GameManager>.Instance.ResumeGame();
            Singleton<GameManager>.Instance.OverrideTargetGamestate(GameManager.GameState.playing);
            Singleton<AudioManager>.Instance.RestartLoopScheduled(0, 1);
        }

        Singleton<MenuManager>.Instance.CloseMenu(this.parentMenu);

        MainMenu.Hide();

        if (StartSpeedrunTimer)
        {
            SingletonNoWarn<SpeedrunTimer>.Instance.gameObject.SetActive(true);
        }
    }

    private LevelConnectionSheet GetAllUserLevelsAsConnectionSheet()
    {
        LevelDataHandler.LoadAllUGCLevelData();
        List<LevelData> levels = LevelDataHandler.GetLevelDataByType(LevelData.LevelType.UserGenerated);
        // The levels keep the order in which LevelDataHandler returns them, since no sorting is
        // done here.
        return new LevelConnectionSheet(false, levels.ToArray());
    }

    protected override void Action()
    {
        LoadConnectionSheet();
    }
}
