using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class PlayerParticleBehaviour : UnityEngine.MonoBehaviour
{
    public PlayerParticleBehaviour.ParticleBehaviour[] ParticleBehaviours;
    public class ParticleBehaviour
    {
        public int amount;
        public bool hasToState;
        public ParticleSystem[] particleSystems;
        public PlayerBehavior.PlayerState toState;
    }
}
