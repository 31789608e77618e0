using System;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Plays the music event and is the game's beat clock: the event's timeline position and the music
/// data's tempo give the beat, sent on the main thread as static beat events, and the timeline's
/// markers are sent as marker events. Keeps the music parameters, the tempo percent (the speed the
/// music plays at) and the current track; click mode clicks on every beat.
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
    /// <summary>
    /// Markers with this name are beat markers; the other markers are named ones.
    /// </summary>
    private const string BeatMarkerName = "beat";

    [SerializeField, EventRef] private string musicEventRef = "event:/music";
    [SerializeField] private MusicDataContainer musicData;
    [SerializeField] private bool enableSidechain = true;
    [SerializeField] private int tempoStep = 10;
    [SerializeField, EventRef] private string clickEventRef = "event:/click";

    private EventInstance music;
    private string currentMusicEventRef;
    private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
    private int musicIndex;
    private int lastBeatIndex = -1;
    private int lastSubBeat;
    private int restartToBeat = -1;
    private int beatsUntilRestart;
    private readonly TimelineInfo timelineInfo = new TimelineInfo();
    private EVENT_CALLBACK markerCallback;
    /// <summary>
    /// Names of the markers FMOD reported since the last Update.
    /// </summary>
    private readonly List<string> passedMarkers = new List<string>();

    public int BPMPercent { get; private set; } = 100;

    public float Bpm => CurrentMusicEntry.bpm * BPMPercent / 100f;

    public float TimePerBeat => 60f / Bpm;

    /// <summary>
    /// Seconds per beat on the music's own timeline. The tempo percent plays the timeline faster or
    /// slower, so a tempo change keeps the beat count.
    /// </summary>
    private float TimelineTimePerBeat => 60f / CurrentMusicEntry.bpm;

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
        markerCallback = HandleTimelineMarker;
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
        GameManager.OnGameStateChange -= HandleGameStateChange;
        GameManager.OnGameStateChange += HandleGameStateChange;
    }

    private void OnDisable()
    {
        GameManager.OnLevelLoadingStarted -= HandleLevelLoadingStarted;
        LevelObjectHandler.OnLevelAssembled -= HandleLevelAssembled;
        TwitchClient.OnTwitchCommand -= HandleTwitchCommand;
        GameManager.OnGameStateChange -= HandleGameStateChange;
    }

    /// <summary>
    /// The paused game pauses the music and with it the beat; any other state lets it run.
    /// </summary>
    private void HandleGameStateChange(GameManager.GameState prevState, GameManager.GameState currentState)
    {
        music.setPaused(currentState == GameManager.GameState.paused);
    }

    private void OnDestroy()
    {
        music.stop(STOP_MODE.IMMEDIATE);
        music.release();
    }

    private void Update()
    {
        music.getTimelinePosition(out int positionMs);
        float beatPosition = positionMs / 1000f / TimelineTimePerBeat;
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
            SendMarkers();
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
        SendMarkers();
    }

    /// <summary>
    /// FMOD reports markers from its own thread; they are sent from Update.
    /// </summary>
    private FMOD.RESULT HandleTimelineMarker(EVENT_CALLBACK_TYPE type, EventInstance instance, TIMELINE_MARKER_PROPERTIES marker)
    {
        lock (passedMarkers)
            passedMarkers.Add(marker.name);
        return FMOD.RESULT.OK;
    }

    private void SendMarkers()
    {
        lock (passedMarkers)
        {
            foreach (string marker in passedMarkers)
            {
                if (marker == BeatMarkerName)
                    OnBeatMarker.Invoke(timelineInfo);
                else
                    OnMarker.Invoke(timelineInfo);
            }
            passedMarkers.Clear();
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
        timelineInfo.dspClock = (ulong)positionMs * 48;

        if (firstBeat)
            OnFirstBeat.Invoke(timelineInfo);
        OnBeat.Invoke(timelineInfo);
        if (EnableClickMode)
            PlayOneShot(clickEventRef, Vector3.zero);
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
        int positionMs = (int)(beat * TimelineTimePerBeat * 1000f);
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
        SetBPMPercent(BPMPercent + tempoStep);
    }

    public void Slower()
    {
        SetBPMPercent(BPMPercent - tempoStep);
    }

    public void ResetTempo()
    {
        SetBPMPercent(100);
    }

    /// <summary>
    /// The music plays at the tempo percent; its timeline, and so the beat count, runs on from where
    /// it is.
    /// </summary>
    private void SetBPMPercent(int percent)
    {
        BPMPercent = Math.Max(MinBPMPercent, Math.Min(MaxBPMPercent, percent));
        music.setPitch(BPMPercent / 100f);
    }

    /// <summary>
    /// Chat's !faster and !slower change the tempo by the signed step they carry.
    /// </summary>
    private void HandleTwitchCommand(TwitchClient.TwitchCommand command, string value, string username)
    {
        if (command == TwitchClient.TwitchCommand.Bpm)
            SetBPMPercent(BPMPercent + int.Parse(value));
    }

    private void CreateMusicInstance(string eventRef)
    {
        currentMusicEventRef = eventRef;
        music = RuntimeManager.CreateInstance(eventRef);
        music.setPitch(BPMPercent / 100f);
        music.setCallback(markerCallback, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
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
