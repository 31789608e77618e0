// Stand-in for UnityEngine.AudioSource
namespace UnityEngine
{
    /// <summary>Holds its clip; plays no sound.</summary>
    public sealed class AudioSource : UnityEngine.Behaviour
    {
        [field: SerializeField] public AudioClip clip { get; set; }
        public void PlayOneShot(AudioClip clip) { }
    }
}
