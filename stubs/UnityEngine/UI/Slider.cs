// Stand-in for UnityEngine.UI.Slider
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class Slider : UnityEngine.UI.Selectable
    {
        public RectTransform handleRect { get; set; }
        public Slider.SliderEvent onValueChanged { get; set; }
        public virtual float value { get; set; }
        public class SliderEvent : UnityEngine.Events.UnityEvent<float>
        {
        }
    }
}
