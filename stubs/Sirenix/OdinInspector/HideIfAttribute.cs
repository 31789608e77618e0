// Stand-in for Sirenix.OdinInspector.HideIfAttribute
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Sirenix.OdinInspector
{
    public sealed class HideIfAttribute : System.Attribute
    {
        public string MemberName;
        public bool Animate;

        public HideIfAttribute(string memberName, bool animate = true)
        {
            MemberName = memberName;
            Animate = animate;
        }
    }
}
