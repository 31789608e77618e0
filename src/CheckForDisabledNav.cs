/*
 * Each time the object is enabled, removes explicit UI navigation links that point at
 * non-interactable selectables. It restores the original links first, so a target that has become
 * interactable again is reachable once more.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckForDisabledNav : MonoBehaviour {

    private Selectable selectable;

    private Navigation initialNav;

    private void Awake() {
        this.selectable = base.GetComponent<Selectable>();
        if (this.selectable == null) {
            base.enabled = false;
            return;
        }
        // Only explicit navigation has fixed links to prune, so the component disables itself
        // otherwise, though it still records the navigation.
        if (this.selectable.navigation.mode != Navigation.Mode.Explicit) {
            base.enabled = false;
        }
        this.initialNav = this.selectable.navigation;
    }

    private void OnEnable() {
        if (this.selectable == null) {
            return;
        }


        this.selectable.navigation = this.initialNav;
        var nav = this.selectable.navigation;
        if (nav.selectOnUp?.IsInteractable() == false) {
            nav.selectOnUp = null;
        }
        if (nav.selectOnDown?.IsInteractable() == false) {
            nav.selectOnDown = null;
        }
        if (nav.selectOnLeft?.IsInteractable() == false) {
            nav.selectOnLeft = null;
        }
        if (nav.selectOnRight?.IsInteractable() == false) {
            nav.selectOnRight = null;
        }
        this.selectable.navigation = nav;
    }

}
