/*
 * Provides a pause screen that shows or hides its buttons to fit the current level. From it the
 * player can resume, restart, exit the level, open options or controls, or return to the main menu
 * or level select. Exiting and returning to the main menu also raise static events. OnEnable
 * recomputes which buttons are visible on each open. Resuming hides the menu one frame later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PauseMenu : SimpleMenu<PauseMenu>
{
	public static event System.Action OnExitLevel;
	public static event System.Action OnBackToMainMenu;

	public bool askBeforeQuitToMainMenu = true;

	public Button btnExitLevel;
	public Button btnRestartLevel;
	public Button btnBackToLevelSelect;
	public Button btnBackToMainMenu;
	public Text toggleMultiplayerLabel;
	public GameObject buttonGroupParent;
    public Text watermarkText;

	public override void OnBackPressed()
	{
		OnResumePressed();
	}

	/// <summary>
	/// The exit button shows only when there is no user level connection sheet, the current level
	/// is a regular level, and a hub has been visited.
	/// </summary>
	void OnEnable()
	{
		if (btnExitLevel != null)
		{
			var active = GameManager.Instance.CurrentUserLevelConnectionSheet == null && LevelDataHandler.GetLevelData(GameManager.Instance.CurrentLevelId).type == LevelData.LevelType.level
					  && !string.IsNullOrEmpty(SaveDataHandler.saveData.lastHubVisitedId);
			btnExitLevel.gameObject.SetActive(active);
		}

		if (btnRestartLevel != null && GameManager.Instance.ActiveLevelObjectHandler != null)
		{
			var active = GameManager.Instance.ActiveLevelObjectHandler.levelData.type == LevelData.LevelType.level || GameManager.Instance.ActiveLevelObjectHandler.levelData.type == LevelData.LevelType.other;
			btnRestartLevel.gameObject.SetActive(active);
		}
		
		// Exactly one of these two buttons is shown. Level select shows when the level is not
		// user-generated and a fallback override is set. With no active level handler, the
		// null-conditional type compares as not UserGenerated.
		if(btnBackToLevelSelect != null && btnBackToMainMenu != null)
		{
			bool active = GameManager.Instance.ActiveLevelObjectHandler?.levelData?.type != LevelData.LevelType.UserGenerated &&
						   GameManager.Instance.LevelFallbackOverride != null;
			btnBackToLevelSelect.gameObject.SetActive(active);
			btnBackToMainMenu.gameObject.SetActive(!active);
		}

		// This runs after visibility is set, so it works on the final set of active buttons.
		UpdateButtonNavigation(buttonGroupParent);
	}

	protected override void Awake()
	{
		base.Awake();

		// The label is set once here and refreshed again in OnToggleMultiplayerPressed.
		Instance.SetMultiplayerToggleLabel();
    
        if(Instance.watermarkText != null)
            Instance.watermarkText.text = Application.productName + " v" + Application.version + " - DO NOT DISTRIBUTE";
    }


	/// <summary>
	/// The game resumes at once, while hiding is deferred one frame through a coroutine on this
	/// menu.
	/// </summary>
	public void OnResumePressed()
	{
		GameManager.Instance.ResumeGame();
		StartCoroutine(HideNextFrame());
	}

	IEnumerator HideNextFrame()
	{
		yield return null;
		Hide();
	}

	public void OnToggleMultiplayerPressed()
	{
		GameManager.Instance.ToggleMultiplayer();
		Instance.SetMultiplayerToggleLabel();
	}

	public void OnRestartLevelPressed()
	{
		Hide();
		GameManager.Instance.RestartLevel();
	}

	public void OnOptionsPressed()
	{
		OptionsMenu.Show();
	}

	public void OnControlsPressed()
	{
		ControlsMenu.Open();
	}

	public void OnLevelSelectPressed()
	{
		FreeLevelSelectMenu.Show();
	}

	public void OnExitLevelPressed()
	{
		GameManager.Instance.ExitLevel();
		Hide();

		if (OnExitLevel != null)
			OnExitLevel();
	}

	public void OnQuitToMainMenuPressed()
	{
		if (askBeforeQuitToMainMenu)
			YesNoMenu.Show(QuitToMainMenu, "Do you really want to quit to the main menu?");
		else
			QuitToMainMenu();
	}

	/// <summary>
	/// Returns to the main menu first, so level select then opens on top of it.
	/// </summary>
	public void OnBackToLevelSelect()
    {
		QuitToMainMenu();
		OnLevelSelectPressed();
    }

	/// <summary>
	/// Hides the pause menu, shows the main menu, and tells GameManager, in that order, then raises
	/// OnBackToMainMenu.
	/// </summary>
	private void QuitToMainMenu()
	{
		Hide();
		MainMenu.Show();
		GameManager.Instance.QuitToMainMenu();
		if (OnBackToMainMenu != null)
			OnBackToMainMenu();
	}

	void SetMultiplayerToggleLabel()
	{
		if (toggleMultiplayerLabel == null)
			return;

		// The label names the mode a press switches to: "SINGLEPLAYER" when more than one player
		// is active.
		if (GameManager.Instance.CurrentPlayerCount > 1)
		{
			toggleMultiplayerLabel.text = "SINGLEPLAYER";
		}
		else
		{
			toggleMultiplayerLabel.text = "MULTIPLAYER";
		}
	}
}
