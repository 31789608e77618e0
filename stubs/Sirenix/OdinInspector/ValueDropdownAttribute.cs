// Stand-in for Sirenix.OdinInspector.ValueDropdownAttribute
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Sirenix.OdinInspector
{
    public sealed class ValueDropdownAttribute : System.Attribute
    {
        public string MemberName;

        public ValueDropdownAttribute(string memberName)
        {
            MemberName = memberName;
        }
    }
}
