// Stand-in for FMOD.Studio.STOP_MODE
namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT = 0,
        IMMEDIATE = 1,
    }
}
