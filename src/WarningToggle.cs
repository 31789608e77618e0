/*
 * Toggle that, when submit would switch it on, first shows the yes/no popup named by
 * WarningPopupID. Switching it off happens at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;
using Polyglot;

public class WarningToggle : Toggle {

    public string WarningPopupID;

	public override void OnSubmit(BaseEventData eventData) {
		if(isOn) {
			base.OnSubmit(eventData);
		} else {
            // The base submit runs later, in the callback passed to the popup.
            YesNoMenu.Show(new System.Action(() => {
                base.OnSubmit(eventData);
            }), WarningPopupID, null, 0f, false, false);
		}
	}
}
