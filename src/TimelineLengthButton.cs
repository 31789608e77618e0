/*
 * One choice in a timeline length menu. Setup stores a frame count and shows it. Selecting the
 * button previews that length through the static OnTimelineLengthChanged event with false.
 * Pressing it sends the same length with true and hides the timeline length menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TimelineLengthButton : GenericButton, ISelectHandler
{
    [SerializeField] Text numberOfFramesText;

    public static event Action<int, bool> OnTimelineLengthChanged;

    private int timelineLength;

    public void Setup(int timelineLength)
    {
        this.timelineLength = timelineLength;
        UpdateUI();
    }

    private void UpdateUI()
    {
        numberOfFramesText.text = $"{timelineLength}";
    }

    private void PreviewTimelineLength() => OnTimelineLengthChanged?.Invoke(timelineLength, false);

    private void ApplyTimelineLength()
    {
        OnTimelineLengthChanged?.Invoke(timelineLength, true);        
        LevelEditorTimelineLengthMenu.Hide();
    }

    protected override void Action()
    {
        ApplyTimelineLength();
    }

    public void OnSelect(BaseEventData eventData)
    {
        this.PreviewTimelineLength();
    }
}
