// Stand-in for Discord.Activity
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Discord;
using UnityEngine;
using UnityEngine.Events;

namespace Discord
{
    public struct Activity
    {
        public ActivityAssets Assets;
        public string Details;
        public string State;
        public ActivityTimestamps Timestamps;
    }
}
