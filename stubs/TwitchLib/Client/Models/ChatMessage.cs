// Stand-in for TwitchLib.Client.Models.ChatMessage
namespace TwitchLib.Client.Models
{
    public class ChatMessage
    {
        public ChatMessage(string username, string message)
        {
            Username = username;
            Message = message;
        }

        public string Message { get; }
        public string Username { get; }
    }
}
