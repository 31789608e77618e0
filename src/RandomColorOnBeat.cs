/*
 * Recolors every Renderer and Image on this object, or also on its children when IncludeChildren
 * is set, with a random HSV color on each audio beat. The color and the last beat clock are
 * static, so the first instance to handle a beat picks the color and every other instance reuses
 * it. Component lists are gathered on first access and not refreshed afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class RandomColorOnBeat : MonoBehaviour {
    Renderer[] m_renderers;
    Image[] m_images;

    public Renderer[] renderers {
        get{
            if(m_renderers == null){
                m_renderers = IncludeChildren ? GetComponentsInChildren<Renderer>() : GetComponents<Renderer>();
            }
            return m_renderers;
        }
    }

    public Image[] images {
        get{
            if(m_images == null){
                m_images = IncludeChildren ? GetComponentsInChildren<Image>() : GetComponents<Image>();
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
    public bool everyFrame = false;
    public bool IncludeChildren = true;

    public static Color color = new Color();
    /// <summary>
    /// Shared by all instances; it keeps one beat from drawing more than one new color.
    /// </summary>
    public static ulong lastClock = 0L;

    private void OnEnable() {
        AudioManager.OnBeat.RemoveListener(AssignRandomColor);
        AudioManager.OnBeat.AddListener(AssignRandomColor);
    }

    private void OnDisable() {
        AudioManager.OnBeat.RemoveListener(AssignRandomColor);
    }

    void Update(){
        if(everyFrame){
            // With everyFrame set no new color is drawn; the current shared color is reapplied
            // each frame.
            AssignRandomColor(new AudioManager.TimelineInfo());
        }
    }

    void AssignRandomColor(AudioManager.TimelineInfo timelineInfo) {
        if(!everyFrame && lastClock != timelineInfo.dspClock){
            lastClock = timelineInfo.dspClock;
            color = Random.ColorHSV(hueMin, hueMax, satMin, satMax, intMin, intMax);
        }

        foreach(var r in renderers){
            // Reading .material gives each renderer its own material instance, so sharedMaterial
            // is left unchanged.
            r.material.SetColor("_Color", color);
        }

        foreach(var image in images){
            image.color = color;
        }
    }
}
