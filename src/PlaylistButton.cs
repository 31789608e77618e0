/*
 * A button for one playlist. Assigning Playlist fills in the title, the creator's nickname and an
 * icon chosen by the list's origin. Submitting the button opens the playlist view of
 * CommunityLevelsMenu with this list loaded.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vectronom.API.Schema;
using Debug = UnityEngine.Debug;

public class PlaylistButton : MonoBehaviour, ISubmitHandler {
    [Serializable]
    public struct IconSettings {
        public Sprite Sprite;
        public Color Color;
    }

    [Header("Internal")]
    public Text Name;
    public Text Creator;
    public Image Icon;

    [Header("Icons")]
    public IconSettings SelfCreated;
    public IconSettings Saved;
    public IconSettings Featured;

    private LightPlaylist playlist;

    [ShowInInspector]
    public LightPlaylist Playlist {
        get { return playlist; }
        set {
            playlist = value;
            Setup();
        }
    }

    [Button()]
    void Setup() {
        if (Name)
            Name.text = playlist.title;
        if (Creator)
            Creator.text = playlist.creator.nick;

        // A playlist created by the current user takes precedence over a saved one, and anything
        // else gets the featured icon.
        IconSettings settings = Featured;
        if (playlist.creator == playlist.API?.Self)
            settings = SelfCreated;
        else if (playlist.saved)
            settings = Saved;

        Icon.sprite = settings.Sprite;
        Icon.color = settings.Color;
    }

    public void OnSubmit(BaseEventData eventData) {
        var community = Menu<CommunityLevelsMenu>.Instance;
        community.CurrentView = CommunityLevelsMenu.CommunityView.PlaylistView;
        // CurrentMenu is the playlist-view sub-menu only if the setter found it registered, and
        // that sub-menu must carry a PlaylistViewerMenu.
        community.CurrentMenu.GetComponent<PlaylistViewerMenu>().LoadList(playlist);
    }
}
