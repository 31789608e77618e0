// Stand-in for Discord.Discord
using System;

namespace Discord
{
    /// <summary>The SDK client: no Discord app here; the activity manager prints what it is sent.</summary>
    public class Discord : System.IDisposable
    {
        private readonly ActivityManager activityManager = new ActivityManager();

        public Discord(long clientId, ulong flags) { }

        public void Dispose() { activityManager.Pending.Clear(); }

        public ActivityManager GetActivityManager() { return activityManager; }

        /// <summary>Answers the requests made since the last call, as the SDK does when pumped.</summary>
        public void RunCallbacks()
        {
            Action[] callbacks = activityManager.Pending.ToArray();
            activityManager.Pending.Clear();
            foreach (Action callback in callbacks)
                callback();
        }
    }
}
