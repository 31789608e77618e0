/*
 * Copies the editable parts of a LevelData into a plain serializable form: status, two music
 * parameters, palette, anchor point, timeline length, and the level object and timeline lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserLevelData {
    #region Fields
    public LevelData.LevelStatus status = LevelData.LevelStatus.workInProgress;
    public int musicLevelIndex;
    public int musicProgressionIndex;
    public string basePaletteName = "Default";
    public Vector3 anchorPoint;
    public List<LevelData.SerializedLevelObject> serializedLevelObjects;
    public List<LevelData.SerializedIdNameObject> serializedTimelines;
    public int timelineLength;
    #endregion

    public UserLevelData(LevelData level) {
        serializedLevelObjects = new List<LevelData.SerializedLevelObject>();
        serializedTimelines = new List<LevelData.SerializedIdNameObject>();

        status = level.status;
        // The two music indexes are looked up by name in initialMusicParameters.
        musicLevelIndex = (int)level.initialMusicParameters.Find(x => x.name == "level_index")?.value;
        musicProgressionIndex = (int)level.initialMusicParameters.Find(x => x.name == "progression")?.value;

        basePaletteName = level.basePaletteName;
        anchorPoint = level.anchorPoint;

        // The lists are new, so adding or removing items here leaves the level's own lists as they
        // were.
        serializedLevelObjects.InsertRange(0, level.serializedLevelObjects);
        serializedTimelines.InsertRange(0, level.serializedTimelines);
        timelineLength = level.timelineLength;
    }
}
