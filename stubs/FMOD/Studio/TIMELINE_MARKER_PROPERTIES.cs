// Stand-in for FMOD.Studio.TIMELINE_MARKER_PROPERTIES
namespace FMOD.Studio
{
    /// <summary>A named marker on an event's timeline, at a position in milliseconds.</summary>
    public struct TIMELINE_MARKER_PROPERTIES
    {
        public string name;
        public int position;
    }
}
