/*
 * Lists playlists as buttons. Assigning Playlists destroys the old buttons, creates one button per
 * playlist and offers the first to the community menu as a fallback selection. LoadLists shows the
 * spinner until the index request finishes, then assigns its playlists.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Vectronom.API.Schema;

public class PlaylistsViewerMenu : MonoBehaviour
{
    public ScrollRect Entries;
    public PlaylistButton EntryPrefab;
    public SpinnerComponent Spinner;

    protected LightPlaylist[] m_playlists;

    [Sirenix.OdinInspector.ShowInInspector]
    public LightPlaylist[] Playlists
    {
        get { return m_playlists; }
        set
        {
            m_playlists = value;
            UpdateContents();
        }
    }

    public void UpdateContents()
    {
        foreach (Transform child in Entries.content)
        {
            Destroy(child.gameObject);
        }

        GameObject first = null;

        foreach (var playlist in Playlists)
        {
            var button = Instantiate(EntryPrefab, Entries.content);
            button.Playlist = playlist;

            if (!first)
                first = button.gameObject;
        }

        Menu<CommunityLevelsMenu>.Instance.FallbackUnlessValidSelection(first);
    }

    public void LoadLists(Task<PlaylistIndexResponse> lists)
    {
        // Assigning the property inside the continuation is what rebuilds the list.
        AwaitExtensions.WrapErrors(Spinner.ShowWhile(lists.Then<PlaylistIndexResponse, LightPlaylist[]>(x => Playlists = x.Result.playlists)));
    }
}
