// Stand-in for Moments.RecorderState
namespace Moments
{
    public enum RecorderState
    {
        Recording,
        Paused,
        PreProcessing,
    }
}
