/*
 * Scrolls a ScrollRect vertically by a step every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class ScrollViewAutoScroll : MonoBehaviour {

	[SerializeField]
	private Vector2 autoScroll = new Vector2(0, -1);
	[SerializeField]
	private float smoothStep = 10f;

	private ScrollRect scrollRect;

	void Awake() {
		scrollRect = GetComponent<ScrollRect>();
	}

	void Update() {
		// Lerping toward current + autoScroll.y is the same as adding autoScroll.y * t, where t =
		// deltaTime * smoothStep and is capped at 1. With the defaults at 60 fps, t is about
		// 0.167, so the position drops by about 0.167 each frame.
		scrollRect.verticalNormalizedPosition = Mathf.Lerp(scrollRect.verticalNormalizedPosition, scrollRect.verticalNormalizedPosition + autoScroll.y, Time.deltaTime * smoothStep);
	}
}
