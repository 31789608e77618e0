/*
 * Turns its GameObject on or off to match a save-data flag, and checks again whenever
 * SaveDataHandler reports a change.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class SetActiveWithFlag : MonoBehaviour {

	[SerializeField, FlagDropdown]
	string flag;

	/// <summary>
	/// The handler is attached in Start and removed in OnDestroy, not in OnEnable/OnDisable, so it
	/// stays attached while the object is inactive and can turn the object back on. Removing it
	/// first prevents a double subscription.
	/// </summary>
	void Start() {
		SaveDataHandler.OnChange -= SaveDataHandler_OnChange;
		SaveDataHandler.OnChange += SaveDataHandler_OnChange;
		UpdateState();
	}

	void OnDestroy() {
		SaveDataHandler.OnChange -= SaveDataHandler_OnChange;
	}

	private void UpdateState() {
		if (string.IsNullOrEmpty(flag)) return;

		gameObject.SetActive(SaveDataHandler.saveData.GetFlag(flag));
	}

	void SaveDataHandler_OnChange() {
		UpdateState();
	}
}
