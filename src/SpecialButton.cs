/*
 * Button that switches the community menu to one fixed view chosen in the inspector. On submit it
 * awaits the API state, sets the menu's current view and loads matching content into the current
 * menu's viewer. That content is recent levels, the user's created levels or the user's saved
 * levels, each wrapped in a CustomList, or recent playlists. CustomList wraps a pending level
 * query as a light playlist whose Get builds a full playlist with a fixed title and creator.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using Vectronom.API;
using Vectronom.API.Schema;

public class SpecialButton: MonoBehaviour, ISubmitHandler
{
    public CommunityLevelsMenu.CommunityView View;

    /// <summary>
    /// As an async void method it cannot be awaited; the switch runs only after the API state is
    /// available.
    /// </summary>
    public async void OnSubmit(BaseEventData eventData)
    {
        var menu = Menu<CommunityLevelsMenu>.Instance;

        APIState api = await APIManager.Instance.API;
        
        switch (View)
        {
            case CommunityLevelsMenu.CommunityView.ExploreLevels:
                menu.CurrentView = View;
                menu.CurrentMenu.GetComponent<PlaylistViewerMenu>().LoadList(new CustomList(api.GetRecentLevels(), "Recently Uploaded Levels", "System"));
                break;
            case CommunityLevelsMenu.CommunityView.MyLevels:
                menu.CurrentView = View;
                menu.CurrentMenu.GetComponent<PlaylistViewerMenu>().LoadList(new CustomList(api.Self.GetCreatedLevels(), "My Levels", api.Self.nick));
                break;
            case CommunityLevelsMenu.CommunityView.SavedLevels:
                menu.CurrentView = View;
                menu.CurrentMenu.GetComponent<PlaylistViewerMenu>().LoadList(new CustomList(api.Self.GetSavedLevels(), "Saved Levels", api.Self.nick));
                break;
            case CommunityLevelsMenu.CommunityView.ExploreLists:
                menu.CurrentView = View;
                menu.CurrentMenu.GetComponent<PlaylistsViewerMenu>().LoadLists(api.GetRecentPlaylists());
                break;
            default:
                throw new Exception("Can't use View " + View.ToString() + " in SpecialButton");
        }
    }

    private class CustomList : LightPlaylist
    {
        /// <summary>
        /// Get awaits this task, and awaiting a task that has already finished returns the same
        /// result again.
        /// </summary>
        Task<LevelIndexResponse> query;
        string creatorNick;

        public CustomList(Task<LevelIndexResponse> query, string title, string creatorNick)
        {
            this.query = query;
            this.title = title;
            this.creatorNick = creatorNick;
        }

        public override async Task<Playlist> Get()
        {
            var result = await query;

            // The API reference from the response is set on this light list and on the full
            // playlist.
            API = result.API;

            var list = new Playlist();
            list.levels = result.levels;
            // The title and creator are the ones of the view the query belongs to.
            list.title = title;
            list.creator = new User();
            list.creator.nick = creatorNick;
            list.API = API;

            return list;
        }
    }
}
