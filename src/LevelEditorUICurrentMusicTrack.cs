/*
 * Shows the current music track as its name followed by a letter for the editor's progression
 * index. It updates on each music entry change the editor raises, with subscriptions following
 * SetLevelEditorRef and the enable state.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI to display the currently selected music track
/// </summary>
[RequireComponent(typeof(Text))]
public class LevelEditorUICurrentMusicTrack : LevelEditorUIElement
{
    private Text textComponent;

    private void Awake()
    {
        textComponent = GetComponent<Text>();
    }

    private void OnEnable()
    {
        // Subscribes again after a disable; removing first keeps a single subscription.
        if (levelEditorRef != null)
        {
            levelEditorRef.OnMusicDataEntryChanged -= RuntimeLevelEditor_OnMusicDataEntryChanged;
            levelEditorRef.OnMusicDataEntryChanged += RuntimeLevelEditor_OnMusicDataEntryChanged;
        }
    }

    private void OnDisable()
    {
        if (levelEditorRef != null)
        {
            levelEditorRef.OnMusicDataEntryChanged -= RuntimeLevelEditor_OnMusicDataEntryChanged;
        }
    }

    public override void SetLevelEditorRef(RuntimeLevelEditor levelEditorRef)
    {
        base.SetLevelEditorRef(levelEditorRef);

        // Removing first keeps one subscription if the reference is set again or OnEnable already
        // subscribed.
        levelEditorRef.OnMusicDataEntryChanged -= RuntimeLevelEditor_OnMusicDataEntryChanged;
        levelEditorRef.OnMusicDataEntryChanged += RuntimeLevelEditor_OnMusicDataEntryChanged;
    }

    private void RuntimeLevelEditor_OnMusicDataEntryChanged(MusicDataContainer.MusicDataEntry musicDataEntry)
    {
        // The letter is 'A' plus the progression index: index 0 gives "Track (A)" and index 2
        // gives "Track (C)".
        textComponent.text = string.Format("{0} ({1})", musicDataEntry.name, ((char)(65 + levelEditorRef.CurrentMusicProgressionIndex)).ToString());
    }
}
