// Stand-in for TwitchLib.Client.Models.JoinedChannel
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
