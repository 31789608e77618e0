/*
 * Keeps a Unity UI slider, toggle or dropdown on the same GameObject in step with one PlayerPrefs
 * entry, chosen by the type field. On enable it writes defaultValue into the entry if the entry is
 * missing, loads the stored value into the control and subscribes the matching OnValueChanged
 * overload. On disable it unsubscribes, so changes are saved only while the component is enabled.
 * With an empty entry name nothing is loaded or saved.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Sirenix.OdinInspector;

public class PlayerPrefsInput : MonoBehaviour {

	[SerializeField]
	private string playerPrefsEntry;
	[SerializeField]
	private float defaultValue;
	[ShowIf("type", InputType.Slider), SerializeField]
	private float divideBy = 1f;
	[SerializeField]
	private InputType type;

	/// <summary>
	/// The default is written to PlayerPrefs the first time the control is shown, not only used as
	/// a fallback. For the int-based types defaultValue is truncated, so 1.7 stores 1.
	/// </summary>
	void OnEnable() {

		if (string.IsNullOrEmpty(playerPrefsEntry)) {
			return;
		}

		switch (type) {
			case InputType.Slider:
				Slider slider = GetComponent<Slider>();
				if (!PlayerPrefs.HasKey(playerPrefsEntry)) {
					PlayerPrefs.SetFloat(playerPrefsEntry, defaultValue);
				}
				slider.value = PlayerPrefs.GetFloat(playerPrefsEntry, defaultValue) * divideBy;
				slider.onValueChanged.AddListener(OnValueChanged);
				break;
			case InputType.Checkbox:
				Toggle checkBox = GetComponent<Toggle>();
				if (!PlayerPrefs.HasKey(playerPrefsEntry)) {
					PlayerPrefs.SetInt(playerPrefsEntry, (int)defaultValue);
				}
				// Any stored value other than 1 shows the box as off.
				checkBox.isOn = PlayerPrefs.GetInt(playerPrefsEntry, (int)defaultValue) == 1;
				checkBox.onValueChanged.AddListener(OnValueChanged);
				break;
			case InputType.Dropdown:
				Dropdown dropDown = GetComponent<Dropdown>();
				if (!PlayerPrefs.HasKey(playerPrefsEntry)) {
					PlayerPrefs.SetInt(playerPrefsEntry, (int)defaultValue);
				}
				dropDown.value = PlayerPrefs.GetInt(playerPrefsEntry, (int)defaultValue);
				dropDown.onValueChanged.AddListener(OnValueChanged);
				break;	
		}
	}

	/// <summary>
	/// The listener is removed even when the entry name is empty and none was added, and removing a
	/// listener that isn't there has no effect.
	/// </summary>
	void OnDisable() {
		switch (type) {
			case InputType.Slider:
				GetComponent<Slider>().onValueChanged.RemoveListener(OnValueChanged);
				break;
			case InputType.Checkbox:
				GetComponent<Toggle>().onValueChanged.RemoveListener(OnValueChanged);
				break;
			case InputType.Dropdown:
				GetComponent<Dropdown>().onValueChanged.RemoveListener(OnValueChanged);
				break;	
		}
	}

	public void OnValueChanged(float sliderValue) {
		if (!string.IsNullOrEmpty(playerPrefsEntry)) {
			PlayerPrefs.SetFloat(playerPrefsEntry, sliderValue / divideBy);
		}
	}

	/// <summary>
	/// Receives the dropdown index. With the default divideBy of 1 the index is stored unchanged.
	/// </summary>
	public void OnValueChanged(int dropdownValue) {
		if (!string.IsNullOrEmpty(playerPrefsEntry)) {
			PlayerPrefs.SetInt(playerPrefsEntry, (int)(dropdownValue / divideBy));
		}
	}

	public void OnValueChanged(bool toggleValue) {
		if (!string.IsNullOrEmpty(playerPrefsEntry)) {
			PlayerPrefs.SetInt(playerPrefsEntry, toggleValue ? 1 : 0);
		}
	}

	public enum InputType {
		Slider,
		Checkbox,
		Dropdown
	}
}
