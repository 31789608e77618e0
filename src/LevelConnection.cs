using System;
using UnityEngine;

/// <summary>
/// One entry of a LevelConnectionSheet: the exit of a level and the level it leads to.
/// </summary>
[Serializable]
public class LevelConnection
{
    [SerializeField, LevelDataDropdown]
    private string fromLevelId;
    [SerializeField]
    private int levelFinishTriggerId;
    [SerializeField, LevelDataDropdown]
    private string toLevelId;
    [SerializeField]
    private bool insertTransitionZone;

    public string FromLevelId => fromLevelId;

    /// <summary>
    /// Id of the LevelFinishTrigger in the source level.
    /// </summary>
    public int LevelFinishTriggerId => levelFinishTriggerId;

    public string ToLevelId => toLevelId;

    /// <summary>
    /// If true, the player goes through the transition zone level before the target level.
    /// </summary>
    public bool InsertTransitionZone
    {
        get { return insertTransitionZone; }
        set { insertTransitionZone = value; }
    }

    public LevelConnection(string fromLevelId, string toLevelId, int levelFinishTriggerId)
    {
        this.fromLevelId = fromLevelId;
        this.toLevelId = toLevelId;
        this.levelFinishTriggerId = levelFinishTriggerId;
    }
}
