/*
 * Adds a circular split shape to the shared PaletteBehaviour.splitShapes list while enabled.
 * Update eases lerpedRadius toward the target radius and copies the position into the shape, and
 * Action scales that eased radius by the rhythm timer into the shape's radius. When the object is
 * disabled in play mode, a fade-out coroutine is handed to PaletteBehaviour; it shrinks the shape
 * to zero before removing it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Sirenix.OdinInspector;
using UnityEngine;

[ExecuteInEditMode]
public class CircleSplitLevelObject : OnRhythmPeriodic, ISerializableLevelObject
{
	[SerializeField]
	protected float lerpSpeed = 10;
	[SerializeField]
	protected float radius = 2.5f;

	public float AnimatedRadius
	{
		get => shape.radius;
		private set => shape.radius = value;
	}
	[HideInInspector]
	[SerializeField]
	protected PaletteBehaviour.SplitShape shape = new PaletteBehaviour.SplitShape();
	/// <summary>
	/// Captured in Awake and SetData so every re-enable restarts from the radius the level was built
	/// with, even after FadeOut set it to 0.
	/// </summary>
	protected float initialRadiusFromLevelData = 0;

	private ValueDropdownList<string> paletteNames
	{
		get { return Palette.nameDropdown; }
	}
	[ShowInInspector]
	[ValueDropdown("paletteNames")]
	public string PaletteName
	{
		get
		{
			return shape.paletteName;
		}
		set
		{
			shape.paletteName = value;
		}
	}
	[ShowInInspector]
	public float Radius
	{
		get
		{
			return radius;
		}
		set
		{
			if (value != radius && value >= 0)
			{
				radius = value;
			}
		}
	}

	protected float lerpedRadius;
	private Coroutine fadeOutCoroutine;

	private void Awake()
	{
		initialRadiusFromLevelData = radius;
	}
	private void OnEnable()
	{
		if (fadeOutCoroutine != null)
		{
			// A fade started by the last disable may still be running, and it removes the shape
			// when it ends, so stopping it keeps it from removing the shape after this re-enable.
			PaletteBehaviour.Instance.StopCoroutine(fadeOutCoroutine);
			if (PaletteBehaviour.Instance.splitShapes.Contains(shape))
				PaletteBehaviour.Instance.splitShapes.Remove(shape);
		}
		radius = initialRadiusFromLevelData;
		if (!PaletteBehaviour.Instance.splitShapes.Contains(shape))
			PaletteBehaviour.Instance.splitShapes.Add(shape);
		// Both start at zero so the circle grows in from nothing toward
		// initialRadiusFromLevelData.
		lerpedRadius = 0;
		AnimatedRadius = 0;
	}

	private void OnDisable()
	{
		if (Application.isPlaying && PaletteBehaviour.Instance)
		{
			// The coroutine is hosted on PaletteBehaviour so it can keep running after this object
			// goes inactive.
			fadeOutCoroutine = PaletteBehaviour.Instance.StartCoroutine(FadeOut());
		}
	}
	private void OnDestroy()
	{
		lerpedRadius = 0;
	}
	public IEnumerator FadeOut()
	{
		radius = 0;
		// Update is called by hand to keep easing toward 0. With lerpSpeed 10 at 60 fps, the lerp
		// factor is about 0.167, so each frame keeps about 83% of the radius.
		while (lerpedRadius > 0.001f)
		{
			Update();
			yield return null;
		}
		if (PaletteBehaviour.Instance)
		{
			PaletteBehaviour.Instance.splitShapes.Remove(shape);
		}
	}
	protected override void Update()
	{
		base.Update();
		if (lerpSpeed > 0)
		{
			lerpedRadius = Mathf.Lerp(lerpedRadius, radius, lerpSpeed * Time.deltaTime);
		}
		else
		{
			lerpedRadius = radius;
		}
		shape.position = transform.position;
	}
	protected override void Action(float _timer)
	{
		base.Action(_timer);
		// Example: lerpedRadius 2.5 and _timer 1 give 2.5 * (1 + 0.2) = 3.
		AnimatedRadius = lerpedRadius * (1 + (_timer / 5));
	}
	public string GetData()
	{
		// The format is palette|radius|phaseOffset in invariant culture, the same order SetData
		// splits and reads back.
		return shape.paletteName + "|" + radius.ToString(CultureInfo.InvariantCulture) + "|" + phaseOffset.ToString(CultureInfo.InvariantCulture);
	}
	public void SetData(string data)
	{
		var splitData = data.Split('|');
		if (splitData.Length == 3)
		{
			PaletteName = splitData[0];
			if (!float.TryParse(splitData[1], NumberStyles.Float, CultureInfo.InvariantCulture, out radius))
			{
				Debug.LogError("Could not parse radius from levelData");
				return;
			}
			initialRadiusFromLevelData = radius;
			if (!float.TryParse(splitData[2], NumberStyles.Float, CultureInfo.InvariantCulture, out phaseOffset))
			{
				Debug.LogError("Could not parse phase offset from levelData");
				return;
			}
		}
		else
		{
			Debug.Log("Not enough data!", this);
		}
	}
}
