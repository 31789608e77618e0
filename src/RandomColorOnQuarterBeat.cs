/*
 * Gives every Renderer and Image on this object and its children a new random HSV color on each
 * audio sub-beat, or on every frame when everyFrame is set. Each instance draws its own color, so
 * several instances usually differ, and every call picks a new color. Component lists are gathered
 * on first access and not refreshed.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class RandomColorOnQuarterBeat : MonoBehaviour
{
    Renderer[] m_renderers;
    Image[] m_images;

    public Renderer[] renderers
    {
        get
        {
            if (m_renderers == null)
            {
                m_renderers = GetComponentsInChildren<Renderer>();
            }
            return m_renderers;
        }
    }

    public Image[] images
    {
        get
        {
            if (m_images == null)
            {
                m_images = GetComponentsInChildren<Image>();
            }
            return m_images;
        }
    }

    [Header("Random Color")]
    [SerializeField, Range(0f, 1f)]
    float hueMin;
    [SerializeField, Range(0f, 1f)]
    float hueMax = 1f;
    [SerializeField, Range(0f, 1f)]
    float satMin;
    [SerializeField, Range(0f, 1f)]
    float satMax = 1f;
    [SerializeField, Range(0f, 1f)]
    float intMin;
    [SerializeField, Range(0f, 1f)]
    float intMax = 1f;

    /// <summary>
    /// Per instance, unlike RandomColorOnBeat's shared static color.
    /// </summary>
    Color color;
    public bool everyFrame = false;

    private void OnEnable()
    {
        AudioManager.OnSubBeat.RemoveListener(AssignRandomColor);
        AudioManager.OnSubBeat.AddListener(AssignRandomColor);
    }

    private void OnDisable()
    {
        AudioManager.OnSubBeat.RemoveListener(AssignRandomColor);
    }
    void Update()
    {
        if (everyFrame)
        {
            AssignRandomColor(new AudioManager.TimelineInfo());
        }
    }

    void AssignRandomColor(AudioManager.TimelineInfo timelineInfo)
    {
        // Drawn on every call with no beat-clock check, so each sub-beat, and each frame with
        // everyFrame, changes the color.
        color = Random.ColorHSV(hueMin, hueMax, satMin, satMax, intMin, intMax);

        foreach (var r in renderers)
        {
            r.material.SetColor("_Color", color);
        }

        foreach (var image in images)
        {
            image.color = color;
        }
    }
}
