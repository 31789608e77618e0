// Stand-in for Moments.Recorder
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Moments;
using UnityEngine;
using UnityEngine.Events;

namespace Moments
{
    public sealed class Recorder : UnityEngine.MonoBehaviour
    {
        public Action<int, string> OnFileSaved;
        public Action<int, float> OnFileSaveProgress;
    }
}
