/*
 * Static Show and Hide open and close the menu; back closes it too.
 */
using UnityEngine;
using UnityEngine.UI;

public class HowToPlayMenu : Menu<HowToPlayMenu> {
    public static void Show() {
        Open();
    }

    public static void Hide() {
        Close();
    }

    public override void OnBackPressed() {
        Hide();
    }
}
