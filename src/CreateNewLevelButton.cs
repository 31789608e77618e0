/*
 * Starts a fresh level in the editor from the configured template level, either at once or after a
 * yes/no confirmation dialog. It clears and disables the current editor and loads the template in
 * editing state one unit below the main player. It then reopens the editor on the template and
 * sets the transition_fx audio parameter to 0.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class CreateNewLevelButton : GenericButton
{
    [SerializeField] bool askForConfirmation = true;

    protected override void Action()
    {
        if (askForConfirmation)
        {
            YesNoMenu.Show(CreateNewLevel, "Create new level?", null, 0f, true, false);
        }
        else
        {
            CreateNewLevel();
        }
    }

    private void CreateNewLevel()
    {
        if (this.closeAfterAction)
        {
            Singleton<MenuManager>.Instance.CloseMenu(this.parentMenu);
        }

        // Invalidate stage
        Singleton<GameManager>.Instance.LevelEditorRef.CleanUp();
        Singleton<GameManager>.Instance.LevelEditorRef.enabled = false;
        // Use the prefab level as base
        Singleton<GameManager>.Instance.LoadLevel(string.Empty, Singleton<GameManager>.Instance.LevelEditorConfig.TemplateLevel,
            Singleton<PlayerManager>.Instance.MainPlayer.transform.position - Vector3.up, GameManager.GameState.editing);

        // Passing true here matches LevelEditorButton's new-level path, while loading an existing
        // level passes false.
        Singleton<GameManager>.Instance.OpenLevelEditor(Singleton<GameManager>.Instance.LevelEditorConfig.TemplateLevel, true);

        Singleton<AudioManager>.Instance.SetParameter("transition_fx", 0.0f);
    }
}
