using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    public static AudioManager.BeatEvent OnAccent;
    public static AudioManager.BeatEvent OnBeatMarker;
    public static AudioManager.BeatEvent OnBeat;
    public static AudioManager.BeatEvent OnFirstBeat;
    public static AudioManager.BeatEvent OnMarker;
    public static AudioManager.BeatEvent OnOffBeat;
    public static AudioManager.BeatEvent OnSubBeat;
    public float Bpm { get; set; }
    public float BPMPercent { get; set; }
    public bool EnableClickMode { get; set; }
    public bool EnableSidechain { get; set; }
    public float NormalizedBeatTime { get; }
    public bool OverrideTrackId { get; set; }
    public float TimePerBeat { get; }
    public void ChangeMusicTrackImmediate(int index, int progression) { throw new System.NotImplementedException(); }
    public void ChangeMusicTrack(int index, int progression, bool b) { throw new System.NotImplementedException(); }
    public void Faster() { throw new System.NotImplementedException(); }
    public void PlayOneShot(string eventRef, GameObject attachTo) { throw new System.NotImplementedException(); }
    public void PlayOneShot(string eventRef, Vector3 position) { throw new System.NotImplementedException(); }
    public void Play() { throw new System.NotImplementedException(); }
    public void ResetTempo() { throw new System.NotImplementedException(); }
    public void RestartLoopScheduled(int a, int b) { throw new System.NotImplementedException(); }
    public void SetParameter(string name, float value, bool relative = false) { throw new System.NotImplementedException(); }
    public void Slower() { throw new System.NotImplementedException(); }
    public class BeatEvent : UnityEngine.Events.UnityEvent<AudioManager.TimelineInfo>
    {
        public BeatEvent() { }
    }
    public class TimelineInfo
    {
        public TimelineInfo() { }
        public int currentBeat;
        public ulong dspClock;
        public int loopCount;
        public int loopedOnce;
        public int maxBeats;
    }
}
