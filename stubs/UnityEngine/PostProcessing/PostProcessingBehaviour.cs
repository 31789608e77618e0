// Stand-in for UnityEngine.PostProcessing.PostProcessingBehaviour
namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Holds a profile but applies none of its effects to any camera.
    /// </summary>
    public class PostProcessingBehaviour : UnityEngine.MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}
