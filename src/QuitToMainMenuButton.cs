/*
 * Leaves the current level for the main menu. It closes the parent menu and the level editor,
 * clears the finish override, shows the main menu, then calls QuitToMainMenu.
 */
using System;
using UnityEngine;

public class QuitToMainMenuButton : GenericButton
{
    protected override void Action()
    {
        Singleton<MenuManager>.Instance.CloseMenu(this.parentMenu);
        Singleton<GameManager>.Instance.CloseLevelEditor();
        Singleton<GameManager>.Instance.LevelFinishOverride = null;
        MainMenu.Show();
        Singleton<GameManager>.Instance.QuitToMainMenu();

    }
}
