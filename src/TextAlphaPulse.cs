/*
 * Pulses the Text's alpha between 0 and 1 on a sine wave.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[RequireComponent(typeof(Text))]
public class TextAlphaPulse : MonoBehaviour {

	[SerializeField]
	private float frequency = 1;

	private Text text;
	private Color color;

	void Awake() {
		text = GetComponent<Text>();
	}

	void Update() {
		color = text.color;
		// (sin(t·f) + 1) / 2 maps the sine's range of −1 to 1 onto 0 to 1. With frequency 1, one
		// full cycle takes 2π, about 6.28 seconds. Time since startup is used, so the pulse
		// ignores timeScale.
		color.a = (Mathf.Sin(Time.realtimeSinceStartup * frequency) + 1) / 2;
		text.color = color;
	}
}
