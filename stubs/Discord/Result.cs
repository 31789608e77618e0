// Stand-in for Discord.Result
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Discord;
using UnityEngine;
using UnityEngine.Events;

namespace Discord
{
    public enum Result
    {
        Ok = 0,
    }
}
