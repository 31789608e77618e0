// Stand-in for UnityEngine.AudioClip
namespace UnityEngine
{
    public sealed class AudioClip : UnityEngine.Object
    {
    }
}
