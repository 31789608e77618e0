// Stand-in for TwitchLib.Client.Events.OnMessageReceivedArgs
using TwitchLib.Client.Models;

namespace TwitchLib.Client.Events
{
    public class OnMessageReceivedArgs : System.EventArgs
    {
        public ChatMessage ChatMessage;
    }
}
