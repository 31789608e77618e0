using System;
using UnityEngine;

/// <summary>
/// Base of components that pulse with the music: every frame Action gets a value that is 1 on the
/// beat and falls to 0 by the next one, shifted by phaseOffset (in beats). Outside play mode a
/// 120 bpm clock stands in for the music.
/// </summary>
public abstract class OnRhythmPeriodic : MonoBehaviour
{
    [SerializeField] protected float phaseOffset;

    protected virtual void Update()
    {
        float beatTime = Application.isPlaying
            ? Singleton<AudioManager>.Instance.NormalizedBeatTime
            : Time.realtimeSinceStartup * 2f;
        float phase = beatTime - phaseOffset;
        Action(1f - (phase - (float)Math.Floor(phase)));
    }

    protected virtual void Action(float value)
    {
    }
}
