/*
 * When pressed, the button backs out of its parent menu, if there is one, and shows the level
 * select by tag menu.
 */
using System;
using UnityEngine;

public class OpenLevelSelectByTagMenuButton : GenericButton
{
    protected override void Action()
    {
        this.parentMenu?.OnBackPressed();
        LevelSelectByTagMenu.Show();
    }
}
