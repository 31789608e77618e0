/*
 * Calls AudioManager.Instance.ResetTempo whenever the Toggle on this object is switched off, and
 * does nothing when it is switched on. The listener is attached only while the component is
 * enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[RequireComponent(typeof(Toggle))]
public class ResetTempoOnDisable : MonoBehaviour {

	Toggle toggle;

	void Awake() {
		toggle = GetComponent<Toggle>();
	}

	void OnEnable() {
		toggle.onValueChanged.AddListener(OnValueChanged);
	}

	void OnDisable() {
		toggle.onValueChanged.RemoveListener(OnValueChanged);
	}

	private void OnValueChanged(bool buttonState) {
		if (!buttonState) {
			AudioManager.Instance.ResetTempo();
		}
	}
}
