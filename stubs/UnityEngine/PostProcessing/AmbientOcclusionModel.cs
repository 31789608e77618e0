// Stand-in for UnityEngine.PostProcessing.AmbientOcclusionModel
using System;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Keeps only the inherited on/off flag, none of the real model's settings.
    /// </summary>
    [Serializable]
    public class AmbientOcclusionModel : UnityEngine.PostProcessing.PostProcessingModel
    {
    }
}
