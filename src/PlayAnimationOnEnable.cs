/*
 * Replays a chosen Animator state from its start whenever the object is enabled, fitting one clip
 * second to one beat.
 */
using UnityEngine;
using FMODUnity;

[RequireComponent(typeof(Animator))]
public class PlayAnimationOnEnable : MonoBehaviour
{
    protected Animator animator;
    [SerializeField]
    protected string stateName;

    protected virtual void OnEnable()
    {
        // Skips playback when the Animator's object is inactive or has no controller.
        if (!animator.gameObject.activeSelf || !animator.gameObject.activeInHierarchy || animator.runtimeAnimatorController == null)
        {
            return;
        }

        animator.speed = 1f / Singleton<AudioManager>.Instance.TimePerBeat;
        animator.Play(stateName, -1, 0);
    }

    protected virtual void Awake()
    {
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
            Destroy(this);
        }
    }
}
