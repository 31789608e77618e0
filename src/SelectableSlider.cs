/*
 * Slider with an Active mode that submit turns on and off. Turning it on stores the current
 * navigation, replaces it with explicit navigation that has only up and down targets, and tints
 * the handle with the highlighted color. Turning it off restores the stored navigation and sets
 * the handle to white. When WarningPopupID is set, turning it on first goes through a yes/no
 * popup. Deselecting or disabling the slider leaves Active mode, so the reduced navigation doesn't
 * outlast the selection.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class SelectableSlider : Slider , ISubmitHandler {

	/// <summary>
	/// Meaningful only while Active is true, because it is captured each time the slider is
	/// activated.
	/// </summary>
	protected Navigation m_backupNavigation;
	protected bool m_active;

	public string WarningPopupID;

	public bool Active {
		get {
			return m_active;
		}
		set {
			if (value) {
				// Backup navigation for unlock
				m_backupNavigation = navigation;

				// Disable left/right navigation while the slider is active; up and down lead to
				// the neighbours the slider had.
				navigation = new Navigation { 
					mode = Navigation.Mode.Explicit,
					selectOnDown = FindSelectableOnDown(), 
					selectOnUp = FindSelectableOnUp(),
				};
				handleRect.GetComponent<Graphic>().color = colors.highlightedColor;
			}
			else {
				// Reset navigation
				navigation = m_backupNavigation;
				handleRect.GetComponent<Graphic>().color = Color.white;
			}
			m_active = value;
		}
	}

	/// <summary>
	/// Left and right targets that are not set point back to the slider itself, so while it is
	/// inactive, left/right navigation stays on it.
	/// </summary>
	protected override void Start() {
		base.Start();

		var nav = navigation;
		nav.selectOnLeft = nav.selectOnLeft ?? this;
		nav.selectOnRight = nav.selectOnRight ?? this;
		navigation = nav;
	}

	protected override void OnDisable() {
		// The guard stops the setter from writing back a backup taken at an earlier activation, or
		// the default Navigation if the slider was never activated.
		if (Active) {
			Active = false;
		}
		base.OnDisable();
	}

	public void OnSubmit(BaseEventData eventData) {
		// Only turning on is confirmed; turning off always happens at once. The popup callback
		// flips whatever Active holds when the callback runs.
		if (!Active && !string.IsNullOrEmpty(WarningPopupID)) {
			YesNoMenu.Show(new System.Action(() => {
				Active = !Active;
			}), WarningPopupID, null, 0f, true, true);
		}
		else {
			Active = !Active;
		}
	}

	public override void OnDeselect(BaseEventData eventData) {
		if (Active) {
			Active = false;
		}
		base.OnDeselect(eventData);
	}
}
