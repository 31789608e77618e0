/*
 * When pressed, the button opens the Menu assigned in the Inspector through that menu's
 * OpenFromInstance.
 */
using System;
using UnityEngine;

public class OpenMenuButton : GenericButton
{
    [SerializeField]
    private Menu menu;

    protected override void Action()
    {
        this.menu.OpenFromInstance();
    }
}
