// Stand-in for Discord.Discord
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Discord;
using UnityEngine;
using UnityEngine.Events;

namespace Discord
{
    public class Discord : System.IDisposable
    {
        public Discord(long clientId, ulong flags) { }
        public void Dispose() { throw new System.NotImplementedException(); }
        public ActivityManager GetActivityManager() { throw new System.NotImplementedException(); }
        public void RunCallbacks() { throw new System.NotImplementedException(); }
    }
}
