using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public abstract class TriggerTimelineBase : UnityEngine.MonoBehaviour
{
    public int TargetTimelineIndex { get; }
    public string GetData() { throw new System.NotImplementedException(); }
}
