/*
 * On submit, switches the open CommunityLevelsMenu to the view set on this component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OpenSubMenu : MonoBehaviour, ISubmitHandler {
    public CommunityLevelsMenu.CommunityView View;
    public void OnSubmit(BaseEventData eventData) {
        Menu<CommunityLevelsMenu>.Instance.CurrentView = View;
    }
}
