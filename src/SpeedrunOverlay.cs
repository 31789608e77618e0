/*
 * Every frame writes a status line into the Text. It shows the a11y_inputmargin preference as a
 * number of steps, the tempo percent from AudioManager, and the fixed-player-speed label when that
 * preference is above 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Polyglot;

[RequireComponent(typeof(Text))]
[RequireComponent(typeof(UISlideIn))]
public class SpeedrunOverlay : Singleton<SpeedrunOverlay> {

	protected Text m_text;

	void Start() {
		m_text = GetComponent<Text>();
	}

	void Update() {
		// With an input margin of 1.3 and a BPMPercent of 90 this gives "3/90% ", followed by the
		// localized label when FixedPlayerSpeed is set. A missing margin counts as 1 and shows as
		// 0.
		m_text.text = 
			(Mathf.RoundToInt(10 * (PlayerPrefs.GetFloat("a11y_inputmargin", 1) - 1))) + "/" +
			AudioManager.Instance.BPMPercent +
			"% " +
			(PlayerPrefs.GetInt("FixedPlayerSpeed") > 0 ? Localization.Get("MENU_OPTION_FIXEDPLAYERSPEED") : "")
		;
	}
}
