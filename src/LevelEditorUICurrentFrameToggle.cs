/*
 * Drives one toggle in a frame timeline whose sibling position is its frame number. It listens to
 * the editor for the selected frame, the timeline length and the selected timeline. It switches on
 * when it matches the current frame, disables itself and its images past the end of the timeline,
 * and fades them for a timeline id of 0 or below. A static length-button event also feeds the
 * length, but only preview timelines react to it, and only to changes that are not persisted;
 * SetLevelEditorRef must be called to subscribe and seed the toggle state.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Behaviour for frame toggles that represents frameID N as N'th sibling of toggle.
/// </summary>
public class LevelEditorUICurrentFrameToggle : LevelEditorUIElement
{
    Toggle toggle = null;
    Image[] images;

    [SerializeField]
    bool isPreviewTimeline = false;

    int selectedTimelineId = -1;
    int currentFrame = -1;
    int timelineLength = -1;
    /// <summary>
    /// Because this is the sibling index, reordering the toggles in the hierarchy changes the frame
    /// each one stands for.
    /// </summary>
    public int FrameId
    {
        get
        {
            return this.transform.GetSiblingIndex();
        }
    }

    private void Awake()
    {
        toggle = GetComponent<Toggle>();
        if (toggle != null)
        {
            images = toggle.GetComponentsInChildren<Image>();
        }

        // Subscribed in Awake and removed in OnDestroy, so this handler stays attached while the
        // object is disabled.
        TimelineLengthButton.OnTimelineLengthChanged += TimelineLengthButton_OnTimelineLengthChanged;
    }

    private void OnDestroy()
    {
        TimelineLengthButton.OnTimelineLengthChanged -= TimelineLengthButton_OnTimelineLengthChanged;
    }

    private void OnDisable()
    {
        if (LevelEditorRef != null)
        {
            LevelEditorRef.OnSelectedFrameChanged -= HandleOnSelectedFrameChanged;
            LevelEditorRef.OnTimelineLengthChanged -= HandleOnMaxFrameCountChanged;
            LevelEditorRef.OnSelectedTimelineChanged -= LevelEditorRef_OnSelectedTimelineChanged;
        }

    }

    private void SetToggle(int currentFrame)
    {
        toggle.isOn = (currentFrame == FrameId);
    }

    private void SetToggleActive(int timelineLength)
    {
        // Example: with a length of 8, siblings 0 to 7 stay enabled, and sibling 8 is disabled
        // together with its images.
        toggle.enabled = (FrameId < timelineLength);

        foreach (Image img in images)
        {
            img.enabled = toggle.enabled;
        }
    }

    private void SetTimelineVisibility(int selectedTimeline)
    {
        float alpha = (selectedTimeline > 0) ? 1f : .3f;

        foreach (Image img in images)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, alpha);
        }
    }

    public override void SetLevelEditorRef(RuntimeLevelEditor levelEditorRef)
    {
        base.SetLevelEditorRef(levelEditorRef);

        LevelEditorRef.OnSelectedFrameChanged += HandleOnSelectedFrameChanged;
        LevelEditorRef.OnTimelineLengthChanged += HandleOnMaxFrameCountChanged;
        LevelEditorRef.OnSelectedTimelineChanged += LevelEditorRef_OnSelectedTimelineChanged;
        SetToggle(LevelEditorRef.CurrentFrame);
        SetToggleActive(LevelEditorRef.CurrentTimelineLength);
    }

    private void TimelineLengthButton_OnTimelineLengthChanged(int timelineLength, bool persist)
    {
        // Persisted changes are left to the editor's own OnTimelineLengthChanged event.
        if (isPreviewTimeline && !persist)
        {
            SetToggleActive(timelineLength);
        }
    }
    private void HandleOnMaxFrameCountChanged(int timelineLength)
    {
        this.timelineLength = timelineLength;
        SetToggleActive(timelineLength);
    }

    private void HandleOnSelectedFrameChanged(int currentFrame)
    {
        this.currentFrame = currentFrame;
        SetToggle(currentFrame);
    }

    private void LevelEditorRef_OnSelectedTimelineChanged(int timelineId)
    {
        this.selectedTimelineId = timelineId;
        SetTimelineVisibility(timelineId);
    }
}
