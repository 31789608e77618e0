using System;
using UnityEngine;

/// <summary>
/// Emits the player's particles when it changes state, e.g. a burst on a spike death.
/// </summary>
public class PlayerParticleBehaviour : PlayerStateBehaviour
{
    [Serializable]
    public class ParticleBehaviour
    {
        /// <summary>
        /// Without a target state the systems emit on every state change.
        /// </summary>
        public bool hasToState;
        public PlayerBehavior.PlayerState toState;
        public ParticleSystem[] particleSystems;
        public int amount = 10;
    }

    public ParticleBehaviour[] ParticleBehaviours = new ParticleBehaviour[0];

    protected override void Player_OnStateChange(PlayerBehavior.PlayerState prevState, PlayerBehavior.PlayerState targetState)
    {
        foreach (var particleBehaviour in ParticleBehaviours)
        {
            if (particleBehaviour.hasToState && particleBehaviour.toState != targetState)
                continue;
            foreach (var particles in particleBehaviour.particleSystems)
                particles.Emit(particleBehaviour.amount);
        }
    }

    protected override void AudioManager_OnBeat(AudioManager.TimelineInfo timelineInfo)
    {
    }

    protected override void PlayerBehavior_OnPlayerMove(PlayerBehavior playerRef, float beatPrecision, float normalizedBeatTiming)
    {
    }
}
