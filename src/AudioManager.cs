using System;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Plays the music event and is the game's beat clock: the event's timeline position and the music
/// data's tempo give the beat, sent on the main thread as static beat events. Keeps the music
/// parameters, the tempo percent and the current track.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    [Serializable]
    public class BeatEvent : UnityEvent<TimelineInfo>
    {
    }

    /// <summary>
    /// Where the music is when a beat event is sent.
    /// </summary>
    [Serializable]
    public class TimelineInfo
    {
        /// <summary>
        /// Beat within the loop, starting at 1.
        /// </summary>
        public int currentBeat;
        public int currentBar;
        public int maxBeats;
        public int loopCount;
        /// <summary>
        /// 1 once the loop has played through at least once.
        /// </summary>
        public int loopedOnce;
        /// <summary>
        /// Timeline position of the beat in samples at 48 kHz; 0 in a default instance.
        /// </summary>
        public ulong dspClock;
    }

    public static readonly BeatEvent OnBeat = new BeatEvent();
    public static readonly BeatEvent OnOffBeat = new BeatEvent();
    public static readonly BeatEvent OnSubBeat = new BeatEvent();
    public static readonly BeatEvent OnBeatMarker = new BeatEvent();
    public static readonly BeatEvent OnFirstBeat = new BeatEvent();
    public static readonly BeatEvent OnMarker = new BeatEvent();
    public static readonly BeatEvent OnAccent = new BeatEvent();

    private const int SubBeatsPerBeat = 4;
    private const int MinBPMPercent = 50;
    private const int MaxBPMPercent = 200;

    [SerializeField, EventRef] private string musicEventRef = "event:/music";
    [SerializeField] private MusicDataContainer musicData;
    [SerializeField] private bool enableSidechain = true;
    [SerializeField] private int tempoStep = 10;

    private EventInstance music;
    private string currentMusicEventRef;
    private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
    private int musicIndex;
    private int lastBeatIndex = -1;
    private int lastSubBeat;
    private int restartToBeat = -1;
    private int beatsUntilRestart;
    private readonly TimelineInfo timelineInfo = new TimelineInfo();

    public int BPMPercent { get; private set; } = 100;

    public float Bpm => CurrentMusicEntry.bpm * BPMPercent / 100f;

    public float TimePerBeat => 60f / Bpm;

    /// <summary>
    /// Progress through the current beat, 0 on the beat to 1 at its end.
    /// </summary>
    public float NormalizedBeatTime { get; private set; }

    public bool EnableClickMode { get; set; }

    public bool EnableSidechain => enableSidechain;

    /// <summary>
    /// Set when the editor picks the track; levels then step their frames beat by beat.
    /// </summary>
    public bool OverrideTrackId { get; private set; }

    /// <summary>
    /// The entry of the current track; without music data, the data's own defaults for a new track.
    /// </summary>
    private MusicDataContainer.MusicDataEntry CurrentMusicEntry
    {
        get
        {
            if (musicData != null && musicData.GetEntryIndexByMusicIndex(musicIndex, out int entryIndex))
                return musicData.MusicDataEntries[entryIndex];
            return new MusicDataContainer.MusicDataEntry();
        }
    }

    private void Awake()
    {
        CreateMusicInstance(musicEventRef);
    }

    private void Start()
    {
        Play();
    }

    private void OnEnable()
    {
        GameManager.OnLevelLoadingStarted -= HandleLevelLoadingStarted;
        GameManager.OnLevelLoadingStarted += HandleLevelLoadingStarted;
        LevelObjectHandler.OnLevelAssembled -= HandleLevelAssembled;
        LevelObjectHandler.OnLevelAssembled += HandleLevelAssembled;
        TwitchClient.OnTwitchCommand -= HandleTwitchCommand;
        TwitchClient.OnTwitchCommand += HandleTwitchCommand;
    }

    private void OnDisable()
    {
        GameManager.OnLevelLoadingStarted -= HandleLevelLoadingStarted;
        LevelObjectHandler.OnLevelAssembled -= HandleLevelAssembled;
        TwitchClient.OnTwitchCommand -= HandleTwitchCommand;
    }

    private void OnDestroy()
    {
        music.stop(STOP_MODE.IMMEDIATE);
        music.release();
    }

    private void Update()
    {
        music.getTimelinePosition(out int positionMs);
        float beatPosition = positionMs / 1000f / TimePerBeat;
        int beatIndex = (int)Math.Floor(beatPosition);
        NormalizedBeatTime = beatPosition - beatIndex;

        if (beatIndex != lastBeatIndex)
        {
            // A scheduled restart takes the place of the beat it was due on.
            if (restartToBeat >= 0 && --beatsUntilRestart <= 0)
            {
                beatIndex = restartToBeat;
                positionMs = JumpToBeat(restartToBeat);
                NormalizedBeatTime = 0f;
                restartToBeat = -1;
            }
            // A position behind the last beat means the timeline was moved back: a fresh start.
            bool firstBeat = beatIndex == 0 || beatIndex < lastBeatIndex;
            lastBeatIndex = beatIndex;
            lastSubBeat = 0;
            SendBeat(beatIndex, positionMs, firstBeat);
            return;
        }

        int subBeat = (int)(NormalizedBeatTime * SubBeatsPerBeat);
        while (lastSubBeat < subBeat)
        {
            lastSubBeat++;
            OnSubBeat.Invoke(timelineInfo);
            if (lastSubBeat == SubBeatsPerBeat / 2)
                OnOffBeat.Invoke(timelineInfo);
        }
    }

    private void SendBeat(int beatIndex, int positionMs, bool firstBeat)
    {
        var entry = CurrentMusicEntry;
        int beatsPerBar = Math.Max(1, entry.timeSignatureUpper);
        int maxBeats = Math.Max(1, entry.bars * beatsPerBar);

        timelineInfo.maxBeats = maxBeats;
        timelineInfo.loopCount = beatIndex / maxBeats;
        timelineInfo.loopedOnce = timelineInfo.loopCount > 0 ? 1 : 0;
        timelineInfo.currentBeat = beatIndex % maxBeats + 1;
        timelineInfo.currentBar = (timelineInfo.currentBeat - 1) / beatsPerBar + 1;
        timelineInfo.dspClock = (ulong)positionMs * 48;

        if (firstBeat)
            OnFirstBeat.Invoke(timelineInfo);
        OnBeat.Invoke(timelineInfo);
        // The first beat of every bar is accented.
        if ((timelineInfo.currentBeat - 1) % beatsPerBar == 0)
            OnAccent.Invoke(timelineInfo);
    }

    /// <summary>
    /// Starts the music, or resumes it if it was paused.
    /// </summary>
    public void Play()
    {
        music.getPlaybackState(out PLAYBACK_STATE state);
        if (state == PLAYBACK_STATE.STOPPED)
        {
            lastBeatIndex = -1;
            music.start();
        }
        music.setPaused(false);
    }

    /// <summary>
    /// Sets a music parameter; a relative change adds to its current value.
    /// </summary>
    public void SetParameter(string name, float value, bool relative = false)
    {
        if (relative && parameters.TryGetValue(name, out float current))
            value += current;
        parameters[name] = value;
        music.setParameterValue(name, value);
    }

    public void PlayOneShot(string eventRef, Vector3 position)
    {
        if (string.IsNullOrEmpty(eventRef))
            return;
        RuntimeManager.PlayOneShot(eventRef, position);
    }

    /// <summary>
    /// Plays at the object's position; without an object, at the origin.
    /// </summary>
    public void PlayOneShot(string eventRef, GameObject attachTo)
    {
        PlayOneShot(eventRef, attachTo != null ? attachTo.transform.position : Vector3.zero);
    }

    /// <summary>
    /// After the given number of beats the music jumps back to the given beat of the loop.
    /// </summary>
    public void RestartLoopScheduled(int targetBeat, int beatsDelay)
    {
        restartToBeat = targetBeat;
        beatsUntilRestart = beatsDelay;
    }

    private int JumpToBeat(int beat)
    {
        int positionMs = (int)(beat * TimePerBeat * 1000f);
        music.setTimelinePosition(positionMs);
        lastBeatIndex = -1;
        return positionMs;
    }

    /// <summary>
    /// Switches to the track with the given music index and its progression; the switch follows
    /// the music's own transitions.
    /// </summary>
    public void ChangeMusicTrack(int musicIndex, int progressionIndex, bool overrideTrack)
    {
        this.musicIndex = musicIndex;
        OverrideTrackId = overrideTrack;
        SetParameter("level_index", musicIndex);
        var progressions = CurrentMusicEntry.progressionParameters;
        if (progressionIndex >= 0 && progressionIndex < progressions.Length)
            SetParameter("progression", progressions[progressionIndex]);
    }

    /// <summary>
    /// Switches the track and restarts the music on it at once.
    /// </summary>
    public void ChangeMusicTrackImmediate(int musicIndex, int progressionIndex)
    {
        ChangeMusicTrack(musicIndex, progressionIndex, true);
        JumpToBeat(0);
    }

    public void Faster()
    {
        BPMPercent = Math.Min(MaxBPMPercent, BPMPercent + tempoStep);
    }

    public void Slower()
    {
        BPMPercent = Math.Max(MinBPMPercent, BPMPercent - tempoStep);
    }

    public void ResetTempo()
    {
        BPMPercent = 100;
    }

    /// <summary>
    /// Chat's !faster and !slower change the tempo by the signed step they carry.
    /// </summary>
    private void HandleTwitchCommand(TwitchClient.TwitchCommand command, string value, string username)
    {
        if (command == TwitchClient.TwitchCommand.Bpm)
            BPMPercent = Math.Clamp(BPMPercent + int.Parse(value), MinBPMPercent, MaxBPMPercent);
    }

    private void CreateMusicInstance(string eventRef)
    {
        currentMusicEventRef = eventRef;
        music = RuntimeManager.CreateInstance(eventRef);
        foreach (var parameter in parameters)
            music.setParameterValue(parameter.Key, parameter.Value);
    }

    /// <summary>
    /// A level brings its own music event and starting parameters; "level_index" picks the track.
    /// </summary>
    private void HandleLevelLoadingStarted(string prevLevelId, string targetLevelId, Vector3 anchorPoint)
    {
        var levelData = LevelDataHandler.GetLevelData(targetLevelId);
        OverrideTrackId = false;

        if (!string.IsNullOrEmpty(levelData.musicTrackId) && levelData.musicTrackId != currentMusicEventRef)
        {
            music.stop(STOP_MODE.ALLOWFADEOUT);
            music.release();
            CreateMusicInstance(levelData.musicTrackId);
            Play();
        }

        foreach (var parameter in levelData.initialMusicParameters)
        {
            if (parameter.name == "level_index")
                musicIndex = (int)parameter.value;
            SetParameter(parameter.name, parameter.value);
        }
    }

    /// <summary>
    /// The transition effect that loading switched on ends when the level stands.
    /// </summary>
    private void HandleLevelAssembled(string levelId)
    {
        SetParameter("transition_fx", 0);
    }
}
