// Stand-in for UnityEngine.TouchPhase
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Ended = 3,
        Moved = 1,
        Stationary = 2,
    }
}
