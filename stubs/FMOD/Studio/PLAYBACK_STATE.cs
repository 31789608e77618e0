// Stand-in for FMOD.Studio.PLAYBACK_STATE
namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        PLAYING = 0,
        SUSTAINING = 1,
        STOPPED = 2,
        STARTING = 3,
        STOPPING = 4,
    }
}
