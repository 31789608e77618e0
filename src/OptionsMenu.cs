/*
 * Provides an options screen where the player steps through screen resolutions and toggles
 * fullscreen, anti-aliasing, click mode and a GIF recording component on the main camera. OnEnable
 * copies the live settings into the controls. Apply first saves the previous screen and
 * anti-aliasing values, then writes the new ones. It then opens a timed YesNoMenu: its yes
 * callback saves PlayerPrefs, and its no callback calls RestorePrevSettings, which writes the
 * saved values back and reruns OnEnable. The resolution index wraps around through its setter.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : Menu<OptionsMenu>
{
    public Text resolutionText;
    public Button prevResolutionButton;
    public Button nextResolutionButton;
    public Toggle fullscreenToggle;
    public Toggle antiAliasingToggle;
    public Toggle clickmodeToggle;
    public Toggle enableGifBufferToggle;

    /// <summary>
    /// Copied from Screen.resolutions in OnEnable, and CurrentResolutionIndex selects from it.
    /// </summary>
    private Resolution[] availableResolutions;
    /// <summary>
    /// Apply captures this and the two fields below before overwriting the live values, and
    /// RestorePrevSettings writes them back.
    /// </summary>
    private Resolution lastWorkingResolution;
    private bool lastFullscreenSetting;
    private bool prevAA;
    private int currentResolutionIndex;
    private RecordAndSaveGif recordAndSaveGif;
    /// <summary>
    /// Passed to YesNoMenu.Show as its timer value.
    /// </summary>
    [SerializeField][Range(1, 10)] float confirmSettingsTimer = 5f;

    #region Static
    public static void Show()
    {
        Open();
    }

    public static void Hide()
    {
        Close();
    }
    #endregion

    /// <summary>
    /// True when any control differs from the live setting. Resolutions are compared by width and
    /// height only, so a different refresh rate at the same size counts as unchanged.
    /// </summary>
    bool IsDirty
    {
        get
        {
            if (ScreenSettings.currentScreenResolution.width != availableResolutions[CurrentResolutionIndex].width)
                return true;
            if (ScreenSettings.currentScreenResolution.height != availableResolutions[CurrentResolutionIndex].height)
                return true;
            if (ScreenSettings.fullscreen != fullscreenToggle.isOn)
                return true;
            if (PostProcessingSettings.antiAliasing != antiAliasingToggle.isOn)
                return true;
            if (recordAndSaveGif.enabled != enableGifBufferToggle.isOn)
                return true;

            return false;
        }
    }

    /// <summary>
    /// The setter wraps and relabels only on a real change. Example with 5 resolutions: Prev from 0
    /// sets -1, UpdateButtonStates sets 4 through the setter again, and the label shows entry 4.
    /// </summary>
    public int CurrentResolutionIndex
    {
        get
        {
            return currentResolutionIndex;
        }

        private set
        {
            if (value != currentResolutionIndex)
            {
                currentResolutionIndex = value;
                UpdateButtonStates();
                UpdateResolutionLabel();
            }
        }
    }

    /// <summary>
    /// The same instance runs this on every open, so each listener is removed before being added
    /// again to avoid duplicate clicks.
    /// </summary>
    public override void OnAfterInitialized(bool preload)
    {
        base.OnAfterInitialized(false);

        // Called on every open of the same instance, so each listener is removed before it is added.
        if (prevResolutionButton != null)
        {
            prevResolutionButton.onClick.RemoveListener(OnPrevResolutionPressed);
            prevResolutionButton.onClick.AddListener(OnPrevResolutionPressed);
        }

        if (nextResolutionButton != null)
        {
            nextResolutionButton.onClick.RemoveListener(OnNextResolutionPressed);
            nextResolutionButton.onClick.AddListener(OnNextResolutionPressed);
        }
    }

    /// <summary>
    /// The loop does not break, so the last resolution matching the current width and height wins,
    /// such as the higher-refresh entry when one size is listed twice. If nothing matches, the
    /// index keeps its previous value.
    /// </summary>
    void OnEnable()
    {
        Instance.availableResolutions = Screen.resolutions;

        for (int i = 0; i < Instance.availableResolutions.Length; ++i)
        {
            if (Screen.width == Instance.availableResolutions[i].width && Screen.height == Instance.availableResolutions[i].height)
            {
                Instance.CurrentResolutionIndex = i;
            }
        }

        if (Instance.fullscreenToggle != null)
        {
            Instance.fullscreenToggle.isOn = ScreenSettings.fullscreen;
        }

        Instance.UpdateResolutionLabel();

        if (Instance.antiAliasingToggle != null)
        {
            Instance.antiAliasingToggle.isOn = PostProcessingSettings.antiAliasing;
        }

        // The component is looked up on Camera.main at every enable, and the GIF toggle is synced
        // only when it is found.
        Instance.recordAndSaveGif = Camera.main.GetComponent<RecordAndSaveGif>();
        if(Instance.recordAndSaveGif != null && Instance.enableGifBufferToggle != null)
        {
            Instance.enableGifBufferToggle.isOn = Instance.recordAndSaveGif.enabled;
        }

        if (Instance.clickmodeToggle != null)
        {
            Instance.clickmodeToggle.isOn = AudioManager.Instance.EnableClickMode;
        }
    }

    /// <summary>
    /// An open Dropdown's list is a child object named "Dropdown List". Destroying it closes the
    /// list before the menu hides.
    /// </summary>
    public override void OnBackPressed()
    {
        // close all dropdowns before closing menu
        foreach (var dropdown in GetComponentsInChildren<Dropdown>())
        {
            var dropdownList = dropdown.transform.Find("Dropdown List");
            if(dropdownList != null)
                Destroy(dropdownList.gameObject);
        }
        Hide();
    }

    public void OnPrevResolutionPressed()
    {
        // Wrapping below 0 or past the end is handled by the setter.
        --CurrentResolutionIndex;
    }

    public void OnNextResolutionPressed()
    {
        ++CurrentResolutionIndex;
    }

    public void OnApplyChangesPressed()
    {
        Apply();
    }

    public void SetSpeedrunningOverlay(bool state)
    {
        Singleton<SpeedrunOverlay>.Instance.GetComponent<UISlideIn>().Visible = state;
    }

    public void SetClickMode(bool state)
    {
        AudioManager.Instance.EnableClickMode = state;
    }

    public void UpdateResolutionLabel()
    {
        if (resolutionText == null)
            return;

        // Example: "1920x1080 (60Hz)".
        resolutionText.text = string.Format("{0}x{1} ({2}Hz)",
                                             availableResolutions[Instance.currentResolutionIndex].width,
                                             availableResolutions[Instance.currentResolutionIndex].height,
                                             availableResolutions[Instance.currentResolutionIndex].refreshRate);

    }

    /// <summary>
    /// Wraps by one array length. Example with 5 entries: 5 becomes 0, and -1 becomes 4.
    /// </summary>
    public void UpdateButtonStates()
    {
        if (CurrentResolutionIndex < 0)
            CurrentResolutionIndex += availableResolutions.Length;

        if (CurrentResolutionIndex >= availableResolutions.Length)
            CurrentResolutionIndex -= availableResolutions.Length;
    }

    /// <summary>
    /// Rerunning OnEnable resyncs the controls with the restored values.
    /// </summary>
    public void RestorePrevSettings()
    {
        ScreenSettings.currentScreenResolution = lastWorkingResolution;
        ScreenSettings.fullscreen = lastFullscreenSetting;
        PostProcessingSettings.antiAliasing = prevAA;
        OnEnable();
    }

    /// <summary>
    /// The resolution is always applied, while the other settings change only where their toggle
    /// exists. All of them take effect before the confirmation dialog is shown.
    /// </summary>
    public void Apply()
    {
        lastWorkingResolution = ScreenSettings.currentScreenResolution;
        lastFullscreenSetting = ScreenSettings.fullscreen;

        ScreenSettings.currentScreenResolution = availableResolutions[CurrentResolutionIndex];

        if (fullscreenToggle != null)
            ScreenSettings.fullscreen = fullscreenToggle.isOn;

        prevAA = PostProcessingSettings.antiAliasing;
        if (antiAliasingToggle != null)
            PostProcessingSettings.antiAliasing = antiAliasingToggle.isOn;

        if(clickmodeToggle != null)
        {
            AudioManager.Instance.EnableClickMode = clickmodeToggle.isOn;
        }

        if (recordAndSaveGif != null && enableGifBufferToggle != null)
        {
            recordAndSaveGif.enabled = enableGifBufferToggle.isOn;
        }

        // Yes calls PlayerPrefs.Save and no calls RestorePrevSettings, with confirmSettingsTimer
        // as the timer.
        YesNoMenu.Show(PlayerPrefs.Save, "MENU_OPTIONS_VIDEO", RestorePrevSettings, confirmSettingsTimer);
    }
}
