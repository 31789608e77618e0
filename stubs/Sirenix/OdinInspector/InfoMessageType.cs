// Stand-in for Sirenix.OdinInspector.InfoMessageType
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Sirenix.OdinInspector
{
    public enum InfoMessageType
    {
        None = 0,
        Info = 1,
    }
}
