using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class LevelObject : UnityEngine.MonoBehaviour
{
    public bool ActiveInScene { get; }
    public bool ActiveOnFrame { get; }
    public bool ActiveSelf { get; set; }
    public bool DontAutoReturnToPool { get; }
    public int FrameId { get; }
    public bool IgnoreDuringDisassembleAnimation { get; }
    public Vector3 InitialLocalPositionInLevel { get; set; }
    public LevelObjectHandler LevelObjectHandler { get; set; }
    public int TimelineId { get; }
    public int Type { get; }
    public void SetActiveInScene(bool active) { throw new System.NotImplementedException(); }
    public void SetActiveOnFrame(bool active) { throw new System.NotImplementedException(); }
    public void SetTimelineAndFrame(int timeline, int frame) { throw new System.NotImplementedException(); }
}
