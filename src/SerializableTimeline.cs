/*
 * A component holding a timeline's id, loop choice and run-time playback state flags.
 */
using UnityEngine;

public class SerializableTimeline : MonoBehaviour
{
    public int Id;
    public bool DontLoop;
    public bool CompletedCycle { get; set; }
    public bool AlreadyOnLastFrame { get; set; }
    public bool CurrentlyActiveInState { get; set; }
}
