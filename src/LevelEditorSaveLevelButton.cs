/*
 * When pressed, the button tells the current level editor to save its level.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelEditorSaveLevelButton : GenericButton
{
    protected override void Action()
    {
        Singleton<GameManager>.Instance.LevelEditorRef.SaveLevel();
    }
}
