/*
 * When pressed, the button asks its enclosing Menu to go back, and it does nothing if there is no
 * such Menu.
 */
using UnityEngine;

public class CloseParentMenuButton : GenericButton
{
    protected override void Action()
    {
        if (parentMenu != null)
        {
            parentMenu.OnBackPressed();
        }
    }
}
