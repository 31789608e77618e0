/*
 * Bound to one LevelData: assigning Data puts the level's name on the button. Pressing it backs
 * out of the parent menu and the level editor menu and closes the editor. It then loads the
 * level's id at the origin and reopens the editor on it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelEditorLoadLevelButton : GenericButton
{
    private LevelData data;

    public LevelData Data
    {
        get { return data; }
        // The text changes only when a different reference is assigned; text is set in
        // GenericButton.Awake, so Data must be assigned after Awake has run.
        set
        {
            //save level file info so we can later easily open them
            if (data != value)
            {
                data = value;
                text.text = data.name;
            }
        }
    }


    protected override void Action()
    {
        if (Data == null)
        {
            Debug.LogErrorFormat("No levelData assigned to {0}", typeof(LevelEditorLoadLevelButton));
        }
        this.parentMenu.OnBackPressed();
        LevelEditorMenu.Instance.OnBackPressed();
        Singleton<GameManager>.Instance.CloseLevelEditor();
        Singleton<GameManager>.Instance.LoadLevel(string.Empty, Data.id, Vector3.zero, GameManager.GameState.editing);
        Singleton<GameManager>.Instance.OpenLevelEditor(Data.id, false);
    }
}
