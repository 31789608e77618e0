/*
 * Browses a list of playlists fetched from the web API, with a recent-levels entry placed in
 * front, and shows the selected one in a playlist viewer. After initialization, loadPlaylists
 * fetches the featured lists, resets the index to 0 and calls UpdateSelection. UpdateSelection
 * loads the full playlist for that index while a notification is shown. Next and Previous move the
 * index and reload the viewer.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Vectronom.API;

public class FeaturedLevelsMenu: Menu<FeaturedLevelsMenu>
{
    public Selectable leftTri;
    public Selectable rightTri;

    public PlaylistViewerMenu viewer;

    [Sirenix.OdinInspector.ShowInInspector]
    protected int index;
    [Sirenix.OdinInspector.ShowInInspector]
    protected Vectronom.API.Schema.LightPlaylist[] playlists;

    public static void Show()
    {
        Open(false);
    }

    public static void Hide()
    {
        Close(false);
        UserNotificationHandler.Instance.Clear();
    }

    void UpdateSelection()
    {
        UserNotificationHandler.Instance.DisplayWhile("loading playlist", updatePlaylist(playlists[index]));
        // The right arrow is usable while a lower index exists, which Next reaches; the left arrow
        // is usable while a higher index exists.
        rightTri.interactable = index > 0;
        leftTri.interactable = index < playlists.Length - 1;
    }

    public override void OnBackPressed()
    {
        Hide();
    }

    public void Next()
    {
        // Next lowers the index and Previous raises it, each clamped to the array. With 3
        // playlists at index 2, Next gives 1 and Previous stays at 2.
        index = Mathf.Max(0, index - 1);
        UpdateSelection();
    }

    public void Previous()
    {
        index = Mathf.Min(playlists.Length - 1, index + 1);
        UpdateSelection();
    }

    public override void OnAfterInitialized(bool preload)
    {
        // If the fetch fails, the error is logged and the menu closes.
        var loadTask = loadPlaylists().Catch(e =>
        {
            Debug.LogError(e);
            Hide();
        });

        UserNotificationHandler.Instance.DisplayWhile("loading playlists", loadTask);
    }

    async Task updatePlaylist(Vectronom.API.Schema.LightPlaylist light)
    {
        viewer.Playlist = await light.Get();
    }

    async Task loadPlaylists()
    {
        var featured = await (await APIManager.Instance.API).GetFeaturedPlaylists();

        playlists = featured.playlists.Prepend(new RecentLevels()).ToArray();
        this.index = 0;
        UpdateSelection();

    }

    private class RecentLevels : Vectronom.API.Schema.LightPlaylist
    {
        public override async Task<Vectronom.API.Schema.Playlist> Get()
        {
            var recent = await (await APIManager.Instance.API).GetRecentLevels();

            var list = new Vectronom.API.Schema.Playlist();
            list.levels = recent.levels;
            list.title = "Recently Uploaded Levels";
            list.creator = new Vectronom.API.Schema.User();
            list.creator.nick = "System";

            return list;
        }
    }
}
