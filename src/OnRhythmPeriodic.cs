using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public abstract class OnRhythmPeriodic : UnityEngine.MonoBehaviour
{
    public float phaseOffset;
    protected virtual void Action(float timer) { throw new System.NotImplementedException(); }
    protected virtual void Update() { throw new System.NotImplementedException(); }
}
