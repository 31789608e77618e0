/*
 * Opens the level editor on a new level built from a template id chosen in the Inspector, after
 * closing the parent menu. The level loads at the origin in editing state. If no template id is
 * set, it logs an error and does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class LevelEditorButton : GenericButton
{
    [SerializeField]
    [LevelDataDropdown]
    private string newLevelTemplateId;

    protected override void Action()
    {
        if (string.IsNullOrEmpty(newLevelTemplateId))
        {
            Debug.LogError("Missing level editor template level id");
            return;
        }

        Singleton<MenuManager>.Instance.CloseMenu(this.parentMenu);

        Singleton<GameManager>.Instance.LoadLevel(string.Empty, newLevelTemplateId, Vector3.zero, GameManager.GameState.editing);

        Singleton<GameManager>.Instance.OpenLevelEditor(newLevelTemplateId, true);
    }

}
