// Stand-in for UnityEngine.PostProcessing.BloomModel
using System;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Keeps only the inherited on/off flag, none of the real model's settings.
    /// </summary>
    [Serializable]
    public class BloomModel : UnityEngine.PostProcessing.PostProcessingModel
    {
    }
}
