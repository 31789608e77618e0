/*
 * Shows credit plates, which are this menu's child objects, one at a time, steps to the next on
 * each audio accent, and exits to the title screen after the last. OnEnable subscribes to the
 * audio events, forces the configured screen orientation and shows the first plate; OnDisable
 * undoes both. The plate index is shared by the beat handlers, NextPlate and UpdateSelection, and
 * the first-beat event resets it to 0. Leaving the credits resets the game, loads the title scene,
 * shows the main menu and may open the free tempo prompt.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CreditsMenu : SimpleMenu<CreditsMenu>
{
	public ScreenOrientation OverrideOrientation = ScreenOrientation.AutoRotation;
	[LevelDataDropdown]
	public string postCreditsScene;
	[SerializeField] private bool loadPostCreditScene;

	private int currentIndex;
	private GameObject[] plates;

    [SerializeField, FlagDropdown]
    private string gameBeatenFlag;
    [SerializeField, FlagDropdown]
    private string promptWasShownFlag;

    public override void OnBackPressed()
	{
		ExitCredits();
	}

	protected override void Awake()
	{
		base.Awake();
		LoadPlates();
	}

	void OnEnable()
	{
		// Removing before adding stops a repeated enable from registering the handler twice.
		AudioManager.OnAccent.RemoveListener(HandleBeatDelegate);
		AudioManager.OnAccent.AddListener(HandleBeatDelegate);

        AudioManager.OnFirstBeat.RemoveListener(AudioManager_OnFirstBeat);
        AudioManager.OnFirstBeat.AddListener(AudioManager_OnFirstBeat);

        Screen.orientation = OverrideOrientation;
        currentIndex = 0;
        UpdateSelection();
    }

    void OnDisable()
	{
		AudioManager.OnAccent.RemoveListener(HandleBeatDelegate);
        AudioManager.OnFirstBeat.RemoveListener(AudioManager_OnFirstBeat);

        Screen.orientation = ScreenOrientation.AutoRotation;
	}

	void HandleBeatDelegate(AudioManager.TimelineInfo timelineInfo)
	{
		NextPlate();
	}

    void AudioManager_OnFirstBeat(AudioManager.TimelineInfo timelineInfo)
	{
        // Only the index is reset, without redrawing, so the next accent shows plate 1.
        currentIndex = 0;
    }

	bool HasPlates()
	{
		if (plates == null)
		{
			LoadPlates();
		}

		return plates.Length > 0;
	}

	void LoadPlates()
	{
		plates = new GameObject[transform.childCount];

		for (int i = 0; i < transform.childCount; i++)
		{
			plates[i] = transform.GetChild(i).gameObject;
		}
	}

	[Sirenix.OdinInspector.ButtonAttribute(Sirenix.OdinInspector.ButtonSizes.Large)]
	void NextPlate()
	{
		// Outside play mode, from the inspector button, the plates are reloaded so edits to the
		// children show up. Past the last plate the index then wraps to 0 instead of exiting.
		if (!Application.isPlaying)
		{
			LoadPlates();
		}

		if (!HasPlates())
		{
			Debug.LogErrorFormat("No plates found. Place Canvas objects as children of this menu.");
			return;
		}

		currentIndex++;

		// With 3 plates, the accent after plate 2 raises the index to 3, which ends the credits.
		if (currentIndex >= plates.Length)
		{
			if (Application.isPlaying)
			{
				ExitCredits();
			}
			else
			{
				currentIndex = 0;
				UpdateSelection();
			}
		}
		else
		{
			UpdateSelection();
		}
	}

	void UpdateSelection()
	{
		for (int i = 0; i < plates.Length; i++)
		{
			plates[i].SetActive(currentIndex == i);
		}
	}

	void ExitCredits()
	{
        Close(false);

        GameManager.Instance.ResetGame(true);
        GameManager.Instance.LoadLevel("", GameManager.Instance.titleScreenSceneId, Vector3.zero, GameManager.GameState.titlescreen);

        MainMenu.Show();

        if (SaveDataHandler.saveData.GetFlag(gameBeatenFlag) && !SaveDataHandler.saveData.GetFlag(promptWasShownFlag))
        {
            SimpleMenu<FreeTempoModePrompt>.Show();
            PlayerPrefs.SetInt("GameplayFreeTempoMode", 1);
        }
	}
}

public class CreditsMenuSimple : SimpleMenu<CreditsMenuSimple>
{

}
