/*
 * Mirrors the editor's base palette name into a Text. Once an editor is handed in, each palette
 * change overwrites the label, and disabling drops the subscription.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level editor UI that shows the currently selected basepalette
/// </summary>
[RequireComponent(typeof(Text))]
public class LevelEditorUICurrentBasePalette : LevelEditorUIElement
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
            levelEditorRef.OnBasePaletteChanged -= HandleOnBasePaletteChanged;
        }
    }

    /// <summary>
    /// The base call stores the editor first, so OnDisable later unsubscribes from the same
    /// instance this subscribes to.
    /// </summary>
    public override void SetLevelEditorRef(RuntimeLevelEditor levelEditorRef)
    {
        base.SetLevelEditorRef(levelEditorRef);

        levelEditorRef.OnBasePaletteChanged += HandleOnBasePaletteChanged;
    }

    private void HandleOnBasePaletteChanged(string paletteName)
    {
        textComponent.text = paletteName;
    }
}
