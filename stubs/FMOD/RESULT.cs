// Stand-in for FMOD.RESULT
namespace FMOD
{
    public enum RESULT
    {
        OK = 0,
        ERR_INVALID_HANDLE = 30,
    }
}
