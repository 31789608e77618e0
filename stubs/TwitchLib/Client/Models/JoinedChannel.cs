// Stand-in for TwitchLib.Client.Models.JoinedChannel
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using TwitchLib.Client;
using TwitchLib.Client.Events;
using TwitchLib.Client.Models;
using TwitchLib.Unity;
using UnityEngine;
using UnityEngine.Events;

namespace TwitchLib.Client.Models
{
    public class JoinedChannel
    {
        public JoinedChannel(string channel)
        {
            Channel = channel;
        }

        public string Channel { get; }
    }
}
