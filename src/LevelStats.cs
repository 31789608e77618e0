using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class LevelStats : Singleton<LevelStats>
{
    public bool RecentBadgeAllPickups;
    public bool RecentBadgeNoDeath;
    public bool RecentBadgePerfectBP;
    public string RecentStatsAllPickups;
    public string RecentStatsNoDeath;
    public string RecentStatsPerfectBP;
    public string LastCompletedLevel { get; }
    public void Reset() { throw new System.NotImplementedException(); }
}
