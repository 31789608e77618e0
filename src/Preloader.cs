/*
 * Drives the boot scene. Start begins the optional loading music, loads the master FMOD bank and
 * starts loading level data on a thread, and Update then polls every frame. Once all level data is
 * loaded, it starts loading build scene 1. That scene may only activate after it reaches 0.9
 * progress and the bank is loaded, and the music is stopped first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using FMODUnity;
using FMOD.Studio;

public class Preloader : MonoBehaviour {
    #region Inspector Variables
    [SerializeField, BankRef]
    string masterBank;
    [SerializeField, EventRef]
    string loadingMusicEventRef;
    [SerializeField]
    GameObject androidObbErrorObject;
    #endregion

    #region Fields
    AsyncOperation asyncOperation;
    EventInstance loadingMusicEventInstance;
    int step;
    #endregion

    #region Methods
    private void Start() {
        if (!string.IsNullOrEmpty(loadingMusicEventRef)) {
            loadingMusicEventInstance = RuntimeManager.CreateInstance(loadingMusicEventRef);
            loadingMusicEventInstance.start();
        }

        RuntimeManager.LoadBank(masterBank, true);
        LevelDataHandler.LoadAllLevelDataInThread();
    }

    private void Update() {
        if (LevelDataHandler.AllDataLoaded && step == 0) {
            asyncOperation = SceneManager.LoadSceneAsync(1, LoadSceneMode.Single);
            // While activation is held back, Unity's async load stops at 0.9 progress, which is
            // the value the check below waits for.
            asyncOperation.allowSceneActivation = false;
            step = 1;
        }

        if (step == 1 &&
            asyncOperation.progress >= 0.9f &&
            RuntimeManager.HasBankLoaded(masterBank)
            ) {
            loadingMusicEventInstance.stop(STOP_MODE.ALLOWFADEOUT);
            loadingMusicEventInstance.release();
            asyncOperation.allowSceneActivation = true;
        }
    }
    #endregion
}
