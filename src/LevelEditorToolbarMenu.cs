/*
 * Static helpers open or close the toolbar menu; HideDelayed passes its frame delay, 1 by default,
 * to CloseDelayed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelEditorToolbarMenu : Menu<LevelEditorToolbarMenu> {    
    public static void Show() {
        Open();
    }

    public static void Hide() {
        Close();
    }

    public static void HideDelayed(int frameDelay = 1) {
        CloseDelayed(frameDelay);
    }
}
