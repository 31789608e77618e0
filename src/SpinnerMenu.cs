/*
 * Opens and closes a blocking spinner menu. Hide ignores the call when the menu is not open, and
 * back presses do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinnerMenu : Menu<SpinnerMenu>
{
    public static void Show()
    {
        SpinnerMenu.Open(false);
    }

    public static void Hide()
    {
        if (SpinnerMenu.IsOpen)
        {
            SpinnerMenu.Close(false);
        }
    }

    public override void OnBackPressed()
    {
    }
}
