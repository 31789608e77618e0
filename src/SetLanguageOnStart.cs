/*
 * On Start, applies the language stored in the Polyglot.SelectedLanguage preference if there is
 * one; otherwise it applies the platform language as converted by Localization.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Polyglot;

public class SetLanguageOnStart : MonoBehaviour {

	public Language SystemLanguage {
		get {
			if (PlayerPrefs.HasKey("Polyglot.SelectedLanguage")) {
				return (Language)PlayerPrefs.GetInt("Polyglot.SelectedLanguage");
			}
			return Localization.Instance.ConvertSystemLanguage(Application.systemLanguage);
		}
	}

	void Start() {
		Localization.Instance.SelectedLanguage = SystemLanguage;
	}
}
