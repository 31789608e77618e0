// Stand-in for Discord.ActivityManager
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Discord;
using UnityEngine;
using UnityEngine.Events;

namespace Discord
{
    public class ActivityManager
    {
        public void ClearActivity(ActivityManager.ClearActivityHandler callback) { throw new System.NotImplementedException(); }
        public void UpdateActivity(Activity activity, ActivityManager.UpdateActivityHandler callback) { throw new System.NotImplementedException(); }
        public delegate void ClearActivityHandler(Result result);
        public delegate void UpdateActivityHandler(Result result);
    }
}
