// Stand-in for FMOD.Studio.EVENT_CALLBACK
namespace FMOD.Studio
{
    /// <summary>Called on the frame loop as an instance's timeline passes a marker; the marker comes as a value, not a native pointer.</summary>
    public delegate RESULT EVENT_CALLBACK(EVENT_CALLBACK_TYPE type, EventInstance instance, TIMELINE_MARKER_PROPERTIES parameters);
}
