// Stand-in for Discord.ActivityManager
using System;
using System.Collections.Generic;

namespace Discord
{
    /// <summary>Prints the activity it is sent; the handlers get Result.Ok on the next RunCallbacks.</summary>
    public class ActivityManager
    {
        internal readonly List<Action> Pending = new List<Action>();

        public void ClearActivity(ActivityManager.ClearActivityHandler callback)
        {
            Console.WriteLine("Discord activity cleared");
            Pending.Add(() => callback(Result.Ok));
        }

        public void UpdateActivity(Activity activity, ActivityManager.UpdateActivityHandler callback)
        {
            Console.WriteLine("Discord activity: " + activity.State + " / " + activity.Details);
            // This stub always answers Result.Ok, while the Discord SDK sends the activity on and
            // can answer an error.
            Pending.Add(() => callback(Result.Ok));
        }

        public delegate void ClearActivityHandler(Result result);
        public delegate void UpdateActivityHandler(Result result);
    }
}
