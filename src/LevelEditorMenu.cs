/*
 * Show turns the level editor's controller maps off. Back turns them on again and then calls
 * CloseDelayed.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelEditorMenu : Menu<LevelEditorMenu> {
    public static void Show() {
        Open();
        GameManager.Instance.LevelEditorRef.SetEditorControllerMaps(false);
    }

    public override void OnBackPressed() {
        GameManager.Instance.LevelEditorRef.SetEditorControllerMaps(true);
        CloseDelayed();
    }
}
