/*
 * Uploads the current editor level. Each OnEnable makes the button interactable only if the editor
 * is not dirty and reports it is ready to upload.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelEditorUploadLevelButton : GenericButton
{
    private void OnEnable()
    {
        if (Singleton<GameManager>.Instance.LevelEditorRef != null)
        {
            button.interactable = !Singleton<GameManager>.Instance.LevelEditorRef.IsDirty && Singleton<GameManager>.Instance.LevelEditorRef.IsReadyToUpload;
        }
    }

    protected override void Action()
    {
        Singleton<GameManager>.Instance.LevelEditorRef?.UploadLevel();
    }
}
