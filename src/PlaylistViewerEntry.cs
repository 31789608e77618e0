/*
 * One row of a playlist view; assigning Level fills the level title and creator labels. Submitting
 * preloads the level. Once it has loaded, the row closes the community, pause and main menus,
 * starts the level and sets a return to the community menu when the level is finished. A failure
 * is logged and the menus stay open.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vectronom.API.Schema;

public class PlaylistViewerEntry : Selectable, ISubmitHandler
{
    public Text LevelName;
    public Text CreatorName;

    protected LightLevel m_level;

    [Sirenix.OdinInspector.ShowInInspector]
    public LightLevel Level
    {
        get { return m_level; }
        set
        {
            m_level = value;
            UpdateContents();
        }
    }

    public void UpdateContents()
    {
        LevelName.text = Level.title;
        CreatorName.text = Level.creator.nick;
    }

    public void OnSubmit(BaseEventData eventData)
    {
        Task loading = Level.Preload().Then<LevelData>(t =>
        {
            // On a failed preload the continuation stops here, so no menu is closed and no level
            // is loaded.
            if (t.IsFaulted)
            {
                Debug.LogError(t.Exception);
                return;
            }

            CommunityLevelsMenu.Hide();
            SimpleMenu<PauseMenu>.Hide();
            MainMenu.Hide();

            GameManager.Instance.LoadLevel("", t.Result, Vector3.zero, GameManager.GameState.playing);
            GameManager.Instance.ResumeGame();
            GameManager.Instance.OnFinishReturnToMenu<CommunityLevelsMenu>(MenuManager.Instance.GetPrefab<CommunityLevelsMenu>());
        });

        // The same task is passed to WrapErrors and also drives the loading notification.
        AwaitExtensions.WrapErrors(loading);
        UserNotificationHandler.Instance.DisplayWhile("loading level", loading);
    }
}
