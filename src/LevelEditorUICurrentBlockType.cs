/*
 * Shows the name of the block type the editor has selected, looking the type up in the game
 * manager's block list on each selection change.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI to display the currently selected block type
/// </summary>
[RequireComponent(typeof(Text))]
public class LevelEditorUICurrentBlockType : LevelEditorUIElement
{
    private Text textComponent;

    private void Awake()
    {
        textComponent = GetComponent<Text>();
    }

    private void OnDisable()
    {
        if (levelEditorRef != null)
        {
            levelEditorRef.OnLevelObjectTypeChanged -= HandleOnLevelObjectTypeChanged;
        }
    }

    public override void SetLevelEditorRef(RuntimeLevelEditor levelEditorRef)
    {
        base.SetLevelEditorRef(levelEditorRef);

        levelEditorRef.OnLevelObjectTypeChanged += HandleOnLevelObjectTypeChanged;
    }

    private void HandleOnLevelObjectTypeChanged(LevelObject levelObject)
    {
        // A null selection leaves the previous name on screen.
        if (levelObject == null) { return; }
        // Type is used as an index into blocks, so it must lie within that list's range.
        textComponent.text = Singleton<GameManager>.Instance.levelBlocks.blocks[levelObject.Type].name;
    }
}
