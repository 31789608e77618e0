/*
 * Restarts an animation on each beat, taken from the shared audio beat or from a level object's
 * local beat when it has a handler. Awake finds the Animator and LevelObject. Unity runs Awake
 * before OnEnable, so OnEnable can use the LevelObject to choose the beat source, and OnDisable
 * unsubscribes from that same source. A beat is ignored unless the level object is active, the
 * object is active, and the Animator has a controller.
 */
using UnityEngine;
using FMODUnity;

[RequireComponent(typeof(Animator))]
public class PlayAnimationOnBeat : MonoBehaviour
{
    protected Animator animator;
    [SerializeField]
    protected string stateName;

    private LevelObject levelObject;

    protected virtual void OnDestroy()
    {
        AudioManager.OnBeat.RemoveListener(HandleBeatDelegate);
    }

    protected virtual void OnEnable()
    {
        if (levelObject?.LevelObjectHandler != null)
        {
            // Clears any earlier global subscription so the object answers only its local beat.
            AudioManager.OnBeat.RemoveListener(HandleBeatDelegate);
            levelObject.LevelObjectHandler.OnBeatLocal.AddListener(HandleBeatDelegate);
        }
        else
        {
            AudioManager.OnBeat.AddListener(HandleBeatDelegate);
        }
    }

    protected virtual void OnDisable()
    {
        if (levelObject?.LevelObjectHandler != null)
        {
            levelObject.LevelObjectHandler.OnBeatLocal.RemoveListener(HandleBeatDelegate);
        }
        else
        {
            AudioManager.OnBeat.RemoveListener(HandleBeatDelegate);
        }
    }

    protected virtual void Awake()
    {
        levelObject = GetComponent<LevelObject>();
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }

        if (animator == null)
        {
            // With no Animator on this object or its children, the component removes itself.
            Destroy(this);
        }
    }

    protected virtual void HandleBeatDelegate(AudioManager.TimelineInfo timelineInfo)
    {
        if (levelObject != null)
        {
            if (!(levelObject.ActiveInScene && levelObject.ActiveOnFrame))
            {
                return;
            }
        }

        HandleBeatDelegate();
    }

    protected virtual void HandleBeatDelegate()
    {
        if (!this.enabled)
        {
            return;
        }

        if (levelObject != null)
        {
            if (!(levelObject.ActiveInScene && levelObject.ActiveOnFrame))
            {
                return;
            }
        }

        if (!gameObject.activeSelf || !gameObject.activeInHierarchy || animator.runtimeAnimatorController == null)
        {
            return;
        }

        // Scales playback so one second of clip spans one beat: with TimePerBeat 0.5, speed
        // becomes 2.
        animator.speed = 1f / Singleton<AudioManager>.Instance.TimePerBeat;

        if (string.IsNullOrEmpty(stateName))
        {
            animator.SetTrigger("OnBeat");
        }
        else
        {
            // Layer -1 with normalized time 0 replays the named state from its start, even while
            // it is already playing.
            animator.Play(stateName, -1, 0);
        }
    }
}
