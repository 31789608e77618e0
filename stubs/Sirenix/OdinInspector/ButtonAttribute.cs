// Stand-in for Sirenix.OdinInspector.ButtonAttribute
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Sirenix.OdinInspector
{
    public class ButtonAttribute : System.Attribute
    {
        public int ButtonHeight;

        public ButtonAttribute() { }

        public ButtonAttribute(ButtonSizes size)
        {
            ButtonHeight = (int)size;
        }
    }
}
