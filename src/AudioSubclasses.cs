/*
 * Holds one named mixer parameter as a serializable record: a min and max range, a lerp value and
 * a value curve. AudioSubclasses declares nothing.
 */
using UnityEngine;
using System;

[Serializable]
public class MixerParameterSet
{
    public string name;
    public float minValue;
    public float maxValue;
    public float lerpValue;
    public AnimationCurve valueCurve;

    public MixerParameterSet()
    {
        name = "";
        minValue = 0;
        maxValue = 1;
        lerpValue = 1;
        valueCurve = new AnimationCurve();
    }
}

public class AudioSubclasses
{
}
