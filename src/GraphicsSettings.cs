/*
 * Wraps Unity display and post-processing options behind static properties. Screen settings go
 * straight to Unity's Screen API. Each post-processing flag is stored in PlayerPrefs as 1 or 0 and
 * is also pushed onto the profile of the main camera's PostProcessingBehaviour. SetInitialSettings
 * copies the stored flags onto that profile, so it is meant to run once a main camera with that
 * component exists.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public static class ScreenSettings
{
    public static Resolution currentScreenResolution {
        get {
            return Screen.currentResolution;
        }
        set {
            // Only the size changes; the current fullscreen mode is passed back in unchanged.
            Screen.SetResolution(value.width, value.height, Screen.fullScreen);
        }
    }

    public static bool fullscreen {
        get {
            return Screen.fullScreen;
        }
        set {
            Screen.fullScreen = value;
        }
    }
}

public static class PostProcessingSettings
{
    #region PostProcessingProfile
    static PostProcessingProfile m_postProcessingProfile;
    public static PostProcessingProfile postProcessingProfile {
        get {
            // Found on first use and then cached, so Camera.main must carry a
            // PostProcessingBehaviour at that moment, and a later camera change is not picked up.
            if (m_postProcessingProfile == null) {
                m_postProcessingProfile = Camera.main.GetComponent<PostProcessingBehaviour>().profile;
            }
            return m_postProcessingProfile;
        }
    }
    #endregion

    public static void SetInitialSettings() {
        postProcessingProfile.ambientOcclusion.enabled = ambientOcclusion;
        postProcessingProfile.antialiasing.enabled = antiAliasing;
        postProcessingProfile.bloom.enabled = bloom;
        postProcessingProfile.motionBlur.enabled = motionBlur;
    }

    #region Properties
    public static bool ambientOcclusion
    {
        get
        {
            // GetInt gives 0 for a key never set, so every effect reads as off until it is first
            // saved.
            return PlayerPrefs.GetInt("ambientOcclusion") > 0;
        }
        set
        {
            PlayerPrefs.SetInt("ambientOcclusion", value ? 1: 0);
            postProcessingProfile.ambientOcclusion.enabled = value;
        }
    }

    public static bool antiAliasing {
        get {
            return PlayerPrefs.GetInt("antiAliasing") > 0;
        }
        set {
            PlayerPrefs.SetInt("antiAliasing", value ? 1: 0);
            postProcessingProfile.antialiasing.enabled = value;
        }
    }

    public static bool bloom {
        get {
            return PlayerPrefs.GetInt("bloom") > 0;
        }
        set {
            PlayerPrefs.SetInt("bloom", value ? 1: 0);
            postProcessingProfile.bloom.enabled = value;
        }
    }

    public static bool motionBlur {
        get {
            return PlayerPrefs.GetInt("motionBlur") > 0;
        }
        set {
            PlayerPrefs.SetInt("motionBlur", value ? 1: 0);
            postProcessingProfile.motionBlur.enabled = value;
        }
    }
    #endregion
}
