/*
 * Writes the name from each level data passed through the static OnLevelDataChanged event into a
 * Text while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI Element displaying the current level name
/// </summary>
[RequireComponent(typeof(Text))]
public class LevelEditorUICurrentLevelName : LevelEditorUIElement
{
    Text text;

    private void Awake()
    {
        text = GetComponent<Text>();
    }

    private void OnDisable()
    {
        RuntimeLevelEditor.OnLevelDataChanged -= RuntimeLevelEditor_OnLevelDataChanged;
    }

    private void OnEnable()
    {
        // Removing first guarantees at most one subscription of this handler.
        RuntimeLevelEditor.OnLevelDataChanged -= RuntimeLevelEditor_OnLevelDataChanged;
        RuntimeLevelEditor.OnLevelDataChanged += RuntimeLevelEditor_OnLevelDataChanged;
    }

    /// <summary>
    /// Only stores the editor; the label depends on the static event, not on this reference.
    /// </summary>
    public override void SetLevelEditorRef(RuntimeLevelEditor levelEditorRef)
    {
        base.SetLevelEditorRef(levelEditorRef);
    }

    private void RuntimeLevelEditor_OnLevelDataChanged(LevelData leveldata)
    {
        text.text = leveldata.name;
    }
}
