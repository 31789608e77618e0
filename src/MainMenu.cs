using System;

/// <summary>
/// Title menu. Its buttons start a new game or continue from the save; either closes the menu.
/// </summary>
public class MainMenu : SimpleMenu<MainMenu>
{
    public static event Action OnNewGame;
    public static event Action OnContinue;

    public void OnNewGamePressed()
    {
        Hide();
        Singleton<GameManager>.Instance.NewGame();
        OnNewGame?.Invoke();
    }

    /// <summary>
    /// Without a level to continue from there is nothing to resume, so the menu stays open.
    /// </summary>
    public void OnContinuePressed()
    {
        string levelId = SaveDataHandler.saveData.ContinueLevelId;
        if (string.IsNullOrEmpty(levelId))
            return;

        Hide();
        Singleton<GameManager>.Instance.ContinueGame(levelId);
        OnContinue?.Invoke();
    }

    /// <summary>
    /// The title menu is the bottom of the stack and cannot be backed out of.
    /// </summary>
    public override void OnBackPressed()
    {
    }
}
