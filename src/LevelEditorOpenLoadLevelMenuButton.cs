/*
 * When pressed, the button opens the level editor's level select menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelEditorOpenLoadLevelMenuButton : GenericButton
{
    protected override void Action()
    {
        LevelEditorLevelSelectMenu.Show();
    }
}
