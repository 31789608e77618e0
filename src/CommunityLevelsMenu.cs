/*
 * A menu that hosts the community browser. It switches between sub-menu GameObjects by view and
 * fills a container with buttons for the user's created and saved playlists plus featured ones
 * from the API. On its first non-preload initialization it hides every sub-menu, shows the explore
 * view and runs Reload under the spinner. Other components change views through CurrentView and
 * call Reload after changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vectronom.API.Schema;
using Debug = UnityEngine.Debug;
using Vectronom.API;

public class CommunityLevelsMenu : Menu<CommunityLevelsMenu> {
    public enum CommunityView {
        ExploreLevels, ExploreLists, PlaylistView, MyLevels, SavedLevels
    }


    public SpinnerComponent Spinner;

    /// <summary>
    /// Pairs a view with the GameObject shown for it, serialized so it can be set in the inspector.
    /// </summary>
    [Serializable]
    public class ViewE {
        public CommunityView View;
        public GameObject Menu;
    }

    public List<ViewE> SubMenus = new List<ViewE>();

    public GameObject CurrentMenu { get; private set; }

    [Header("Playlists")]
    public PlaylistButton PlaylistButtonPrefab;
    public Transform Playlists;
    public List<Transform> PlaylistStaticButtons;
    private CommunityView m_currentView;

    public CommunityView CurrentView {
        get { return m_currentView; }
        set {
            // The current menu is hidden before the lookup, so an unregistered view leaves no
            // sub-menu active while CurrentView keeps its old value.
            CurrentMenu?.SetActive(false);

            ViewE match = SubMenus.Find(e => e.View == value);
            if (match == null) {
                Debug.LogErrorFormat(this, "No SubMenu registered for view: {0}", value);
                return;
            }
            CurrentMenu = match.Menu;
            match.Menu.SetActive(true);

            m_currentView = value;
        }
    }

    public async Task Reload() {
        Debug.Log("COMM:StartLoad");

        APIState api = await Singleton<APIManager>.Instance.API;
        Debug.Log("COMM:GotAPI");

        // All three requests start before any is awaited, so they run concurrently; their results
        // are appended in the order created, saved, featured.
        var selfCreated = api.Self.GetCreatedPlaylists();
        var savedLists = api.Self.GetSavedPlaylists();
        var featuredLists = api.GetFeaturedPlaylists();
        Debug.Log("COMM:StartFetch");
        var lists = new List<LightPlaylist>();
        lists.AddRange((await selfCreated).playlists);
        lists.AddRange((await savedLists).playlists);
        lists.AddRange((await featuredLists).playlists);

        // Generated buttons are destroyed while the static ones listed in PlaylistStaticButtons
        // stay; Unity defers Destroy to the end of the frame, so iterating the children meanwhile
        // still works.
        foreach (Transform t in Playlists) {
            if (PlaylistStaticButtons == null || !PlaylistStaticButtons.Contains(t)) {
                Destroy(t.gameObject);
            }
        }

        // Distinct drops a playlist that comes from more than one source, using LightPlaylist's
        // equality.
        foreach (LightPlaylist list in lists.Distinct()) {
            PlaylistButton button = Instantiate(PlaylistButtonPrefab, Playlists);
            button.Playlist = list;
        }

        Debug.Log("COMM:DoneLoad");
    }

    public override void OnBackPressed() {
        Spinner.Cancel();
        base.OnBackPressed();
    }

    public static void Hide() {
        Menu<CommunityLevelsMenu>.Close(false);
    }

    public static void Show() {
        Menu<CommunityLevelsMenu>.Open(false);
    }



    [Button()]
    public override void OnAfterInitialized(bool preload) {
        if (preload)
            return;

        Debug.Log("COMM:OAInitialize");


        foreach (ViewE submenu in SubMenus) {
            submenu.Menu.SetActive(false);
        }

        CurrentView = CommunityView.ExploreLevels;

        // Reload is not awaited here; the spinner shows while it runs and its task is passed
        // through WrapErrors.
        Spinner.ShowWhile(Reload()).WrapErrors();
    }

    /// <summary>
    /// Selects entry, or the first static playlist button when entry is null, only when nothing
    /// active is selected; a destroyed or inactive selection counts as none.
    /// </summary>
    public void FallbackUnlessValidSelection(GameObject entry) {
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        if (!selected || !selected.activeInHierarchy) {
            EventSystem.current.SetSelectedGameObject(entry ?? PlaylistStaticButtons[0].gameObject);
        }
    }
}
