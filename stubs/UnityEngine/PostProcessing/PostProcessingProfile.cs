// Stand-in for UnityEngine.PostProcessing.PostProcessingProfile
namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Holds only four of the real profile's effect models.
    /// </summary>
    public class PostProcessingProfile : UnityEngine.ScriptableObject
    {
        public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
        public AntialiasingModel antialiasing = new AntialiasingModel();
        public BloomModel bloom = new BloomModel();
        public MotionBlurModel motionBlur = new MotionBlurModel();
    }
}
