/*
 * On submit, asks for a name through TextInputMenu and creates a playlist with it through the API.
 * It then reloads the enclosing CommunityLevelsMenu so the new list appears, while the spinner
 * shows throughout.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vectronom.API;
using Vectronom.API.Schema;
using Debug = UnityEngine.Debug;

public class CreatePlaylistButton : MonoBehaviour, ISubmitHandler {
    public SpinnerComponent Spinner;
    private async Task Create(string name) {
        await (await Singleton<APIManager>.Instance.API).CreatePlaylist(new PlaylistDef(name));
        await GetComponentInParent<CommunityLevelsMenu>().Reload();
    }
    public void OnSubmit(BaseEventData eventData) {
        TextInputMenu.Show("Playlist Name", input => {
            Spinner.ShowWhile(Create(input)).WrapErrors();
        }, null);
    }
}
