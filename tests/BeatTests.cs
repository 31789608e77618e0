using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class BeatTests
{
    /// <summary>
    /// Boots to the title screen with the keyboard assigned, then loads the level and runs until it
    /// has assembled.
    /// </summary>
    static LevelObjectHandler PlayLevel(string levelId)
    {
        Engine.Reset();
        Engine.SetPaths(Path.Combine(AppContext.BaseDirectory, "Assets"), Path.Combine(Path.GetTempPath(), "beat-tests-" + Guid.NewGuid().ToString("N")));
        LevelDataHandler.RefreshAll();
        SaveDataHandler.ClearSaveData();
        Host.Boot();
        Host.Execute("LeftShift");
        bool assembled = false;
        LevelObjectHandler.LevelAssembleEvent handler = id => assembled |= id == levelId;
        LevelObjectHandler.OnLevelAssembled += handler;
        GameManager.Instance.LoadLevel("title", levelId);
        Host.RunUntil(() => assembled, 30);
        LevelObjectHandler.OnLevelAssembled -= handler;
        return GameManager.Instance.ActiveLevelObjectHandler;
    }

    /// <summary>
    /// The level's frame right after each beat while the host runs for the given time.
    /// </summary>
    static List<int> FramesOnBeats(LevelObjectHandler level, float seconds)
    {
        var frames = new List<int>();
        UnityEngine.Events.UnityAction<AudioManager.TimelineInfo> record = info => frames.Add(level.CurrentFrame);
        AudioManager.OnBeat.AddListener(record);
        Host.Wait(seconds);
        AudioManager.OnBeat.RemoveListener(record);
        return frames;
    }

    static void AssertOneFramePerBeat(List<int> frames, int frameCount)
    {
        for (int i = 1; i < frames.Count; i++)
            Assert.Equal((frames[i - 1] + 1) % frameCount, frames[i]);
    }

    [Fact]
    public void FramesStepOnTheBeatAndGoBackToZeroOnTheFirstBeat()
    {
        var level = PlayLevel("level-01");
        // The first beat after the level stands only ends its start delay; the next one syncs it to the music.
        Host.Wait(1f);
        int firstBeats = 0;
        UnityEngine.Events.UnityAction<AudioManager.TimelineInfo> count = info => firstBeats++;
        AudioManager.OnFirstBeat.AddListener(count);

        var frames = FramesOnBeats(level, 3f);
        Assert.InRange(frames.Count, 5, 7);
        AssertOneFramePerBeat(frames, level.MaxFrameCount);

        // A restarted level restarts the music loop: its first beat shows frame 0 again.
        Host.Wait(0.25f);
        AudioManager.Instance.RestartLoopScheduled(0, 1);
        frames = FramesOnBeats(level, 0.5f);
        Assert.Equal(1, firstBeats);
        Assert.Equal(0, frames[0]);
    }

    [Fact]
    public void TheTempoKeyChangesTheTempoWithinItsLimitsWithoutAFrameJump()
    {
        var level = PlayLevel("level-01");
        var audio = AudioManager.Instance;
        Host.Execute("Equals");
        Assert.Equal(100, audio.BPMPercent);

        PlayerPrefs.SetInt("GameplayFreeTempoMode", 1);
        int frame = level.CurrentFrame;
        Host.RunUntil(() => level.CurrentFrame != frame, 1);
        Host.Wait(0.1f);
        frame = level.CurrentFrame;
        Host.Execute("Equals");
        Assert.Equal(110, audio.BPMPercent);
        for (int i = 0; i < 20; i++)
            audio.Faster();
        Assert.Equal(200, audio.BPMPercent);
        Host.Wait(0.05f);
        Assert.Equal(frame, level.CurrentFrame);

        // Twice the tempo, twice the beats, and still one frame each.
        var frames = FramesOnBeats(level, 2f);
        Assert.InRange(frames.Count, 7, 9);
        Assert.Equal((frame + 1) % level.MaxFrameCount, frames[0]);
        AssertOneFramePerBeat(frames, level.MaxFrameCount);

        Host.Execute("hold 1.2 Equals");
        Assert.Equal(100, audio.BPMPercent);
        for (int i = 0; i < 20; i++)
            audio.Slower();
        Assert.Equal(50, audio.BPMPercent);
    }

    [Fact]
    public void BeatMarkersStepAMarkerLevel()
    {
        var level = PlayLevel("markers");
        int frame = level.CurrentFrame;
        Host.RunUntil(() => level.CurrentFrame != frame, 2);
        int named = 0;
        UnityEngine.Events.UnityAction<AudioManager.TimelineInfo> count = info => named++;
        AudioManager.OnMarker.AddListener(count);

        // Beat markers at 0, 0.75 and 1.5 s of each 2 s loop: five in 3.9 s, where beats would be seven.
        int steps = 0;
        for (int i = 0; i < 3.9f * Host.FramesPerSecond; i++)
        {
            frame = level.CurrentFrame;
            Engine.Step();
            if (level.CurrentFrame != frame)
            {
                Assert.Equal((frame + 1) % level.MaxFrameCount, level.CurrentFrame);
                steps++;
            }
        }
        Assert.Equal(5, steps);
        Assert.InRange(named, 1, 2);
    }

    [Fact]
    public void TriggersSwitchTimelinesAndTheLevelState()
    {
        var level = PlayLevel("level-02");
        var timelines = level.TimelinesDict;
        Assert.False(timelines[2].gameObject.activeSelf);
        Assert.True(timelines[3].gameObject.activeSelf);

        level.GetComponentInChildren<TriggerTimelineOn>().Trigger(null);
        Assert.True(timelines[2].gameObject.activeSelf);
        // The bridge it shows is found where the player steps on it.
        Assert.NotNull(level.GetGameObjectAtPositionOnTimelines(new Vector3(-1, 0, 1)));
        level.GetComponentInChildren<TriggerTimelineOff>().Trigger(null);
        Assert.False(timelines[2].gameObject.activeSelf);
        level.GetComponentInChildren<TriggerTimelineToggle>().Trigger(null);
        Assert.False(timelines[3].gameObject.activeSelf);

        level.GetComponentInChildren<LevelStateTrigger>().Trigger(null);
        Assert.Equal(1, level.CurrentLevelStateId);
        Assert.True(timelines[2].gameObject.activeSelf);
        Assert.True(timelines[4].gameObject.activeSelf);
    }
}
