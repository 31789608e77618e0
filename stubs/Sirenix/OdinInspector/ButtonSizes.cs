// Stand-in for Sirenix.OdinInspector.ButtonSizes
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes
    {
        Large = 31,
    }
}
