using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The base class for all custom UI elements displayed in worldspace
/// </summary>
/// <remarks>
/// Update(), Awake() and Start() are virtual and get called from this base class -> don't put a 'useless' empty Update() 
/// method into the child class. 
/// </remarks>
public abstract class WorldspaceUI : MonoBehaviour
{
    protected Canvas canvas;
    protected CanvasGroup canvasGroup;

    [Tooltip("The maximum number of instances allowed. (0 = unlimited)")]
    public int maxNumberOfInstances = 0;

    [Tooltip("Make this UI element update its position to match the assigned Transform component")]
    public Transform followTransform; //Optional argument to enable following objects  

    [Tooltip("The speed at which the UI is following the assigned transform, 0 = no smoothing")]
    public float smoothSpeed; //Optional argument to smooth following objects

    [Tooltip("The offset from the follow Transform (or the origin, if nothing specified)")]
    public Vector3 positionOffset; //Optional argument to adjust base position   

    protected Coroutine fadeAnimation;

    [Tooltip("Enable billboard facing for this UI element")]
    public bool alwaysFaceCamera = true; //Optional argument to always face the player's camera

    [Range(0, 16)]
    [Tooltip("How many beats does it take to fade in the UI. 0 = no fade")]
    public float fadeTime = 1;
}
//The generic part of the class. We specify 'T' to be any class that derives from WorldspaceUI 
// (so basically this specific Widget type). This will let us call GetComponent with a typecast <T>() automatically 
// and will save some casting and writing on the client end
public abstract class WorldspaceUI<T> : WorldspaceUI where T : WorldspaceUI<T>
{
    protected virtual void Awake()
    {
        //We could risk GetComponent calls for 1000s of possible UI widgets. 
        // But it is a trade-off and we want to encourage 'cleanness' by putting 
        // all required components on the widgets Prefab rather than just creating an empty one and adding a Canvas dynamically.  
        //Not every possible UI widget will have or even need a follow option.        
        canvas = GetComponent<Canvas>();

        // CreateInstance overwrites this right after instantiation, so the camera it assigns is
        // the one used in the end.
        canvas.worldCamera = Camera.main;

        canvasGroup = GetComponent<CanvasGroup>();
    }

    protected virtual void Start()
    {
        if (followTransform != null)
        {
            transform.position = followTransform.position + positionOffset;
        }
        else
        {
            // With no follow target the offset is used as an absolute world position.
            transform.position = positionOffset;
        }

        if (alwaysFaceCamera)
        {
            // LookAt points forward at the camera. Forward is then flipped so the canvas's
            // readable side faces the camera and the text is not mirrored.
            transform.LookAt(canvas.worldCamera.transform);
            transform.forward *= -1;
        }
    }

    protected virtual void Update()
    {
        if (followTransform != null)
        {
            if (smoothSpeed != 0)
            {
                // The offset is taken out before the lerp and added back after, so smoothing acts
                // on the followed point alone. Each frame closes deltaTime * smoothSpeed of the
                // gap.
                transform.position = Vector3.Lerp(transform.position - positionOffset, followTransform.position, Time.deltaTime * smoothSpeed) + positionOffset;
            }
            else
            {
                transform.position = followTransform.position + positionOffset;
            }
        }
        else
        {
            transform.position = positionOffset;
        }

        if (alwaysFaceCamera)
        {
            transform.LookAt(canvas.worldCamera.transform);
            transform.forward *= -1;
        }
    }

    /// <summary>
    /// Disabling stops any running fade. A fade-out stopped this way never reaches CloseInstance.
    /// </summary>
    protected virtual void OnDisable()
    {
        StopAllCoroutines();
    }

    protected virtual void OnApplicationQuit()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Fades in whenever a CanvasGroup is present, without checking fadeTime.
    /// </summary>
    protected static T Open()
    {
        T newUI = Singleton<WorldspaceUIManager>.Instance.CreateInstance<T>();

        if (newUI.canvasGroup)
        {
            newUI.FadeIn();
        }

        return newUI;
    }

    /// <summary>
    /// Returns null if the manager could not create an instance. Follow target and offset are set
    /// before the fade starts.
    /// </summary>
    protected static T Open(Transform followTransform, Vector3 anchorOffset)
    {
        T newUI = Singleton<WorldspaceUIManager>.Instance.CreateInstance<T>();

        if (newUI == null)
        {
            return null;
        }

        newUI.followTransform = followTransform;
        newUI.positionOffset = anchorOffset;

        if (newUI.canvasGroup && newUI.fadeTime > 0)
        {
            newUI.FadeIn();
        }

        return newUI;
    }

    /// <summary>
    /// With no CanvasGroup, or a zero fade, the element is closed at once. Otherwise it closes when
    /// the fade-out ends.
    /// </summary>
    protected void Close()
    {
        if (canvasGroup && fadeTime > 0)
        {
            FadeOut();
        }
        else
        {
            Singleton<WorldspaceUIManager>.Instance.CloseInstance(this);
        }
    }

    protected void FadeIn()
    {
        // Only one fade runs at a time. Starting a new one cancels the old one, so two fades never
        // fight over alpha.
        if (fadeAnimation != null)
        {
            StopCoroutine(fadeAnimation);
        }
        canvasGroup.alpha = 0;
        fadeAnimation = StartCoroutine(FadeInCoroutine());
    }

    protected void FadeOut()
    {
        if (fadeAnimation != null)
        {
            StopCoroutine(fadeAnimation);
        }
        fadeAnimation = StartCoroutine(FadeOutCoroutine());
    }

    protected IEnumerator FadeInCoroutine()
    {
        // Fade length is given in beats and converted to seconds, so fades keep time with the
        // music. For example, 2 beats at 0.5 s per beat gives a 1 s fade.
        float fadeTimeAbsolute = fadeTime * Singleton<AudioManager>.Instance.TimePerBeat;
        // Starts from the current alpha, so a fade-in that interrupts a fade-out picks up from the
        // partly faded state instead of jumping.
        float progress = canvasGroup.alpha;

        while (progress < 1)
        {
            canvasGroup.alpha = progress;
            // Alpha is applied before the wait, so every frame shows a value below 1. The final
            // value is then set exactly, after the loop.
            yield return new WaitForEndOfFrame();
            progress += Time.deltaTime / fadeTimeAbsolute;
        }

        canvasGroup.alpha = 1;
        yield break;
    }

    protected IEnumerator FadeOutCoroutine()
    {
        float fadeTimeAbsolute = fadeTime * Singleton<AudioManager>.Instance.TimePerBeat;
        // Progress is counted from the current alpha, so a fade-out that interrupts a fade-in only
        // covers the remaining distance.
        float progress = 1 - canvasGroup.alpha;

        while (progress < 1)
        {
            canvasGroup.alpha = 1 - progress;
            yield return new WaitForEndOfFrame();
            progress += Time.deltaTime / fadeTimeAbsolute;
        }

        // The instance is destroyed only once the fade has finished, so the element stays
        // registered with the manager while it fades.
        Singleton<WorldspaceUIManager>.Instance.CloseInstance(this);
    }
}
