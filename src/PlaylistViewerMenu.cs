/*
 * Shows one playlist. Assigning Playlist sets the title and creator labels, rebuilds the scroll
 * list with one entry per level, and offers the first entry to the community menu as a fallback
 * selection. LoadList fetches a full playlist from a light one while the spinner shows. PlayAll
 * puts every level into a connection sheet, sets a fallback back to the community menu, starts the
 * first level once it has preloaded and starts preloading the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vectronom.API.Schema;

public class PlaylistViewerMenu : MonoBehaviour
{
    public Text PlaylistName;
    public Text CreatorNick;
    public ScrollRect Entries;
    public PlaylistViewerEntry EntryPrefab;
    public SpinnerComponent Spinner;

    protected Playlist m_playlist;

    [Sirenix.OdinInspector.ShowInInspector]
    public Playlist Playlist
    {
        get { return m_playlist; }
        set
        {
            m_playlist = value;
            UpdateContents();
        }
    }

    public void UpdateContents()
    {
        Debug.LogFormat("updating w/ {0}", Playlist.title);

        // The labels are optional, and unset references are skipped.
        if (PlaylistName)
            PlaylistName.text = Playlist.title;

        if (CreatorNick)
            CreatorNick.text = Playlist.creator.nick;

        // Old entries are destroyed before the new ones are added. Destroy takes effect at the end
        // of the frame, so the old children are still present while this runs.
        foreach (Transform child in Entries.content)
        {
            Destroy(child.gameObject);
        }

        GameObject first = null;

        foreach (var level in Playlist.levels)
        {
            var entry = Instantiate(EntryPrefab, Entries.content);
            entry.Level = level;

            if (!first)
                first = entry.gameObject;
        }

        // With an empty playlist, first is still null here.
        Menu<CommunityLevelsMenu>.Instance.FallbackUnlessValidSelection(first);
    }

    public void PlayAll()
    {
        // An empty playlist returns before any override is changed.
        if (m_playlist.levels.Length == 0)
            return;

        var levelIds = new List<string>();

        foreach (var level in m_playlist.levels)
        {
            levelIds.Add(level.GetLevelId());
        }

        GameManager.Instance.CurrentUserLevelConnectionSheet = new LevelConnectionSheet(false, levelIds.ToArray());

        GameManager.Instance.LevelFallbackOverride = (currentId, targetId, exitTriggerPosition) =>
        {
            targetId = GameManager.Instance.titleScreenSceneId;
            GameManager.Instance.LoadLevel(currentId, targetId, exitTriggerPosition, GameManager.GameState.titlescreen);
            GameManager.Instance.ResetOverrides();
            MainMenu.Show();
            CommunityLevelsMenu.Show();
        };

        GameManager.Instance.LevelFinishOverride = null;

        m_playlist.levels[0].Preload().Then<LevelData>(t =>
        {
            if (t.IsFaulted)
            {
                Debug.LogError(t.Exception);
                return;
            }

            CommunityLevelsMenu.Hide();

            if (Menu<PauseMenu>.IsOpen)
            {
                SimpleMenu<PauseMenu>.Hide();
            }

            if (Menu<MainMenu>.IsOpen)
            {
                MainMenu.Hide();
            }

            GameManager.Instance.LoadLevel("", t.Result, Vector3.zero, GameManager.GameState.playing);
            GameManager.Instance.ResumeGame();
        });

        // Starts at 1 because level 0 is already preloading above; these tasks are not awaited.
        for (int i = 1; i < m_playlist.levels.Length; i++)
        {
            m_playlist.levels[i].Preload();
        }
    }

    public void LoadList(LightPlaylist lightPlaylist)
    {
        AwaitExtensions.WrapErrors(Spinner.ShowWhile(lightPlaylist.Get().Then<Playlist, Playlist>(x => Playlist = x.Result)));
    }
}
