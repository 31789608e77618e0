// Stand-in for TwitchLib.Unity.Client
using TwitchLib.Client.Events;

namespace TwitchLib.Unity
{
    /// <summary>A TwitchClient whose events run on the main thread, the one it was made on.</summary>
    public class Client : TwitchLib.Client.TwitchClient
    {
        private readonly System.Threading.SynchronizationContext mainThread;

        public Client()
        {
            mainThread = System.Threading.SynchronizationContext.Current;
        }

        internal override void RaiseMessageReceived(OnMessageReceivedArgs args)
        {
            if (mainThread == null || System.Threading.SynchronizationContext.Current == mainThread)
                base.RaiseMessageReceived(args);
            else
                mainThread.Post(_ => base.RaiseMessageReceived(args), null);
        }
    }
}
