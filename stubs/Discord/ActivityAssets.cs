// Stand-in for Discord.ActivityAssets
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Discord;
using UnityEngine;
using UnityEngine.Events;

namespace Discord
{
    public struct ActivityAssets
    {
        public string LargeImage;
        public string LargeText;
    }
}
