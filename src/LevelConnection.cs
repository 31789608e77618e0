using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class LevelConnection
{
    public LevelConnection(string fromLevelId, string toLevelId, int levelFinishTriggerId) { }
    public string FromLevelId;
    public bool InsertTransitionZone;
    public int LevelFinishTriggerId;
    public string ToLevelId;
}
