// Stand-in for an event as a built FMOD bank holds it, read from the bank's .bank.json file in the streaming assets.
using System.Collections.Generic;

namespace FMOD.Studio
{
    /// <summary>An event's path, the length of its looping timeline in milliseconds and the markers on it.</summary>
    internal sealed class EventData
    {
        public string path;
        public int length;
        public List<TIMELINE_MARKER_PROPERTIES> markers = new List<TIMELINE_MARKER_PROPERTIES>();
    }
}
