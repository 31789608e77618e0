// Stand-in for Discord.ActivityTimestamps
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Discord;
using UnityEngine;
using UnityEngine.Events;

namespace Discord
{
    public struct ActivityTimestamps
    {
        public long Start;
    }
}
