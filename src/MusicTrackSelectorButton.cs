/*
 * One entry in a music track list. Setup binds a MusicDataEntry and its index, rebuilds a row of
 * numbered progression buttons, and shows the track's name, time signature and tempo. While the
 * entry is selected, left and right moves step through its progression parameters and broadcast a
 * preview through the static OnMusicSelectionChanged event. Pressing the button broadcasts the
 * same entry and progression as applied. The chosen progression is marked by putting its number in
 * brackets, for example [2].
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static MusicDataContainer;

public class MusicTrackSelectorButton : GenericButton, IMoveHandler, ISelectHandler, IDeselectHandler
{

    /// <summary>
    /// Arguments are the entry index, the progression index, and true for an applied choice or
    /// false for a preview.
    /// </summary>
    public static event Action<int, int, bool> OnMusicSelectionChanged;

    private MusicDataContainer musicDataContainer;
    private MusicDataEntry musicDataEntry;
    private int currentMusicProgressionIndex;
    private int entryIndex;
    private bool isSelected;

    [SerializeField] Text displayName;

    [SerializeField] HorizontalLayoutGroup progressionButtonParent;
    [SerializeField] Button progressionButtonPrefab;
    private Button[] progressionButtons;

    public int CurrentMusicProgressionIndex
    {
        get => currentMusicProgressionIndex;
        private set
        {
            if (currentMusicProgressionIndex != value)
            {
                // The equality check uses the raw requested value, and the stored value is passed
                // through ExtensionMethods.Wrap with the progression count.
                currentMusicProgressionIndex = ExtensionMethods.Wrap(value, this.MusicProgressionCount);
                UpdateUI();
            }
        }
    }
    /// <summary>
    /// Before Setup binds an entry, the count falls back to 1.
    /// </summary>
    public int MusicProgressionCount => musicDataEntry == null ? 1 : musicDataEntry.progressionParameters.Length;

    public bool IsSelected => isSelected;

    public void OnSelect(BaseEventData eventData)
    {
        ShowSubSelection();
        this.isSelected = true;
        PreviewMusicTrack();

        // The current progression is marked as soon as the entry gains focus.
        SelectProgressionButton(CurrentMusicProgressionIndex);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        HideSubSelection();
        this.isSelected = false;

        // An index of -1 matches no button, so every number shows without brackets.
        SelectProgressionButton(-1);
    }

    public void OnMove(AxisEventData eventData)
    {
        // Moves are ignored unless the entry is selected, and up and down moves fall through the
        // switch with no effect.
        if (!this.IsSelected) { return; }

        switch (eventData.moveDir)
        {
            case MoveDirection.Left:
                // Each step sends a preview at once, so listeners hear the new progression without
                // a press.
                this.CurrentMusicProgressionIndex--;
                PreviewMusicTrack();
                break;
            case MoveDirection.Right:
                this.CurrentMusicProgressionIndex++;
                PreviewMusicTrack();
                break;
        }
    }

    protected override void Action() => ApplyMusicTrack();

    public void Setup(MusicDataContainer.MusicDataEntry musicDataEntry, int entryIndex, MusicDataContainer musicDataContainer)
    {
        this.musicDataContainer = musicDataContainer;
        this.musicDataEntry = musicDataEntry;
        this.entryIndex = entryIndex;

        // Destroy all the progression button children:
        this.progressionButtons = new Button[this.musicDataEntry.progressionParameters.Length];
        // DestroyImmediate removes each child at once, so childCount falls on every pass; a
        // deferred destroy would leave the count unchanged and the loop would never end.
        while (this.progressionButtonParent.transform.childCount > 0)
        {
            DestroyImmediate(this.progressionButtonParent.transform.GetChild(0).gameObject);
        }

        for (var i = 0; i < musicDataEntry.progressionParameters.Length; i++)
        {
            // Each prefab copy is parented to the layout group and labeled from 1, so parameter 0
            // shows as 1.
            this.progressionButtons[i] = GameObject.Instantiate(this.progressionButtonPrefab, this.progressionButtonParent.transform);

            // Set texts:
            this.progressionButtons[i].GetComponentInChildren<Text>().text = $"{i + 1}";
        }

        // Update UI Display:
        UpdateUI();
        // Setup ends with no progression marked, which undoes the marking UpdateUI just applied,
        // until the entry is selected.
        SelectProgressionButton(-1);
    }

    private void SelectProgressionButton(int index)
    {
        // progressionButtons is null until Setup has run, so Setup must come before any select,
        // deselect or index change.
        for (var i = 0; i < progressionButtons.Length; i++)
        {
            if (i == index)
            {
                progressionButtons[i].GetComponentInChildren<Text>().text = $"[{i + 1}]";
            }
            else
            {
                progressionButtons[i].GetComponentInChildren<Text>().text = $"{i + 1}";
            }
        }
    }

    private void UpdateUI()
    {
        if (musicDataEntry == null) { return; }
        // For example, an entry at 3/4 and 90 BPM shows its name followed by (3/4 @ 90 BPM).
        displayName.text = $"{musicDataEntry.name} ({musicDataEntry.timeSignatureUpper}/{musicDataEntry.timeSignatureLower} @ {musicDataEntry.bpm} BPM)";

        // The index setter calls this on every change, so the brackets follow left and right
        // moves.
        SelectProgressionButton(currentMusicProgressionIndex);
    }

    private void ShowSubSelection()
    {
    }

    private void HideSubSelection()
    {
    }

    private void ApplyMusicTrack()
    {
        OnMusicSelectionChanged?.Invoke(entryIndex, CurrentMusicProgressionIndex, true);
    }

    private void PreviewMusicTrack()
    {
        OnMusicSelectionChanged?.Invoke(entryIndex, CurrentMusicProgressionIndex, false);
    }

}
