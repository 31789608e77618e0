/*
 * Passes every value change of a Slider to AudioManager.SetParameter under parameterName, with the
 * raw value and false as the last argument.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class SliderToFmodParameter : MonoBehaviour {

	[SerializeField]
	private Slider slider;
	[SerializeField]
	private string parameterName;

	void Awake() {
		if(slider == null) {
			slider = GetComponent<Slider>();
		}

		// Disabling the component in Awake stops OnEnable from running, so no listener is added to
		// a null slider.
		if(slider == null) {
			Debug.LogWarningFormat("No object of type {0} found on this GameObject", typeof(Slider));
			enabled = false;
			return;
		}
	}

	void OnEnable() {
		slider.onValueChanged.AddListener(OnValueChanged);
	}

	void OnDisable() {
		slider.onValueChanged.RemoveListener(OnValueChanged);
	}

	private void OnValueChanged(float sliderValue) {
		// With an empty parameter name, changes do nothing, but the listener stays attached.
		if (!string.IsNullOrEmpty(parameterName)) {
			AudioManager.Instance.SetParameter(parameterName, sliderValue, false);
		}
	}
}
