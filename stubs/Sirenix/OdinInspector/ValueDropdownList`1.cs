// Stand-in for Sirenix.OdinInspector.ValueDropdownList<T>
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Sirenix.OdinInspector
{
    public class ValueDropdownList<T> : System.Collections.Generic.List<Sirenix.OdinInspector.ValueDropdownItem<T>>
    {
        public ValueDropdownList() { }
        public void Add(string text, T value) { Add(new ValueDropdownItem<T>(text, value)); }
    }
}
