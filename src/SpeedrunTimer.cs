/*
 * Runs a speedrun clock, starting from 0 each time the component is enabled, while the game is
 * playing or loading. It shows the time as mm:ss.fff and sends START, UPDATE, DONE and CLEAR
 * messages through UDPBroadcast if one exists. While enabled it replaces GameManager's level
 * fallback, so the end of a run goes back to the main menu and asks for a name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[RequireComponent(typeof(Text))]
public class SpeedrunTimer : SingletonNoWarn<SpeedrunTimer> {

	private Text m_text;
	private double m_time;

	private Vector4 lastBG;
	private Vector4 lastPlayer;

	void Start() {
		m_text = GetComponent<Text>();
	}

	void OnEnable() {
		Singleton<UDPBroadcast>.Instance?.Send("START");
		m_time = 0;
		// The override ignores its arguments. It quits to the main menu and opens a name prompt,
		// and the name entered is sent as DONE;name.
		GameManager.Instance.LevelFallbackOverride = (string currentId, string targetId, Vector3 exitTriggerPosition) => {
			GameManager.Instance.QuitToMainMenu();
			MainMenu.Show();
			TextInputMenu.Show("Your Name", (string name) => {
				Singleton<UDPBroadcast>.Instance?.Send("DONE;" + name);
			}, null);
		};
	}

	void OnDisable() {
		Singleton<UDPBroadcast>.Instance?.Send("CLEAR");
		// Once the timer is off, finishing a level goes where it did before.
		if(GameManager.Instance != null)
			GameManager.Instance.LevelFallbackOverride = null;
	}

	/// <summary>
	/// Unscaled time keeps counting when Time.timeScale changes; only this state check stops the
	/// clock. A time of 125.4567 s gives 2 minutes, 5 seconds and 456 ms, shown as "02:05.456".
	/// </summary>
	void LateUpdate() {
		if(GameManager.Instance.CurrentState != GameManager.GameState.playing
			&& GameManager.Instance.CurrentState != GameManager.GameState.loading) {
			return;
		}

		m_time += Time.unscaledDeltaTime;
		int minutes = (int)(m_time / 60);
		int seconds = (int)(m_time % 60);
		int msecs = (int)(m_time * 1000) % 1000;
		string formattedTime = string.Format("{0:00}:{1:00}.{2:000}", minutes, seconds, msecs);
		m_text.text = formattedTime;

		// Sent on every frame in which the clock runs, so a listener gets one message per frame.
		Singleton<UDPBroadcast>.Instance?.Send("UPDATE;" + formattedTime);
	}
}
