// Stand-in for TwitchLib.Client.Events.OnMessageReceivedArgs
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

namespace TwitchLib.Client.Events
{
    public class OnMessageReceivedArgs : System.EventArgs
    {
        public ChatMessage ChatMessage;
    }
}
