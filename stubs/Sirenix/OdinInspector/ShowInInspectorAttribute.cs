// Stand-in for Sirenix.OdinInspector.ShowInInspectorAttribute
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Sirenix.OdinInspector
{
    public sealed class ShowInInspectorAttribute : System.Attribute
    {
        public ShowInInspectorAttribute() { }
    }
}
