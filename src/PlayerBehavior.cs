using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class PlayerBehavior : UnityEngine.MonoBehaviour
{
    public bool AutoFire { get; set; }
    public float BeatPrecisionMeter { get; }
    public float IdleTimer { get; }
    public Vector3 LastRespawnPosition { get; }
    public List<int> ListOfCheckedPickupIds { get; }
    public List<int> ListOfPickupIds { get; }
    public int PlayerId { get; }
    public Vector3 PositionDelta { get; }
    public float TimePerBeat { get; }
    public int ZoneId { get; }
    public static event Action<PlayerBehavior, float> OnBeatPrecisionMeterChange;
    public static event Action<PlayerBehavior> OnPlayerAdded;
    public static event Action<Vector3, string, bool, PlayerBehavior> OnPlayerDeath;
    public static event Action<PlayerBehavior, float, float> OnPlayerMove;
    public static event Action<PlayerBehavior, Vector3> OnPlayerPositionChanged;
    public static event Action<PlayerBehavior> OnPlayerRemoved;
    public event Action<PlayerBehavior.PlayerState, PlayerBehavior.PlayerState> OnStateChange;
    public void MovePlayerToPosition(Vector3 position, bool a, bool b) { throw new System.NotImplementedException(); }
    public void RegisterRespawn(RespawnPoint respawnPoint) { throw new System.NotImplementedException(); }
    public void RestoreRespawnPosition() { throw new System.NotImplementedException(); }
    public void ReturnPickups() { throw new System.NotImplementedException(); }
    public void Setup(int id) { throw new System.NotImplementedException(); }
    public enum PlayerState
    {
        Death = 6,
        DeathWait = 5,
        dyingFall = 3,
        dyingSpike = 4,
        idle = 0,
        jumping = 2,
        moving = 1,
    }
}
