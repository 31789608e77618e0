// Stand-in for UnityEngine.LayerMask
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

namespace UnityEngine
{
    public struct LayerMask
    {
        [SerializeField] int m_Bits;

        public static implicit operator int(LayerMask mask) { return mask.m_Bits; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Bits = intVal }; }
    }
}
