using UnityEngine;
using System.IO;

public static class SaveDataHandler
{
    #region Fields
    static SaveData m_saveData;
    #endregion

    #region Properties
    /// <summary>
    /// Path to directory where save data will be stored
    /// </summary>
    public static string SaveDataPath {
        // Creates the folder on every access when it is missing, so callers can write to it
        // straight away.
        get {
            var savePath = Path.Combine(Application.persistentDataPath, "savedata");
            if(!Directory.Exists(savePath)) {
                Debug.Log(savePath + " does not exist (AFS)");
                Directory.CreateDirectory(savePath);
            }
            return savePath;
        }
    }

    /// <summary>
    /// Path to save data file
    /// </summary>
    public static string SaveDataFilename {
        get {
            var path = Path.Combine(SaveDataPath, "data." + GenericJsonClass<SaveData, UnityFileStorage>.FileExtension);
            Debug.LogFormat("saveDataFilename: {0}", path);
            return path;
        }
    }

    /// <summary>
    /// Never null; the first read loads the save file, and without one starts a new empty SaveData.
    /// </summary>
    public static SaveData saveData {
        get {
            if (m_saveData == null) {
                m_saveData = SaveData.Load(SaveDataFilename) ?? new SaveData();
                return m_saveData;
            }
            return m_saveData;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Get LevelSaveData for a particular level
    /// </summary>
    public static LevelSaveData GetLevelSaveData(string levelId) {
        return saveData.GetLevelSaveData(levelId);
    }

    public static void ClearSaveData() {
        m_saveData = new SaveData();
        // Resetting also turns off free tempo mode, which is stored outside SaveData.
        PlayerPrefs.SetInt("GameplayFreeTempoMode", 0);
        OnChange?.Invoke();
    }

    /// <summary>
    /// Progress changed: it is written to the save file, then listeners are told.
    /// </summary>
    public static void EmitChange() {
        saveData.Save();
        OnChange?.Invoke();
    }

    public delegate void SaveDataChanged();
    public static event SaveDataChanged OnChange;
    #endregion
}
