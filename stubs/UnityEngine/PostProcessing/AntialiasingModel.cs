// Stand-in for UnityEngine.PostProcessing.AntialiasingModel
using System;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Keeps only the inherited on/off flag, none of the real model's settings.
    /// </summary>
    [Serializable]
    public class AntialiasingModel : UnityEngine.PostProcessing.PostProcessingModel
    {
    }
}
