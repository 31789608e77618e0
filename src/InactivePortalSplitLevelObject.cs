/*
 * Keeps an inner split shape registered in PaletteBehaviour.splitShapes while enabled, sized each
 * Update as innerRadius + extraRadius + beatRadius, where Action sets beatRadius from the rhythm
 * value. It also listens to HubPortalSizeOnEnable.OnChange to toggle the animator's "big" flag.
 * Its level data is only the palette name.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class InactivePortalSplitLevelObject : OnRhythmPeriodic, ISerializableLevelObject
{
	[HideInInspector]
	[SerializeField]
	protected PaletteBehaviour.SplitShape inner = new PaletteBehaviour.SplitShape();
	public float innerRadius = 1.8f;
	public float beatInfluence;
	public float extraRadius;

	[ShowInInspector]
	protected float beatRadius;
	private Animator animator;
	private LevelObject levelObject;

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
			return inner.paletteName;
		}
		set
		{
			inner.paletteName = value;
		}
	}
	private LevelObjectHandler handler
	{
		get
		{
			return levelObject?.LevelObjectHandler;
		}
	}

	public void Uncover()
	{
	}
	private void Awake()
	{
		animator = GetComponent<Animator>();
		levelObject = GetComponent<LevelObject>();
	}
	private void OnEnable()
	{
		// Removing the handler first keeps a repeated enable from subscribing it twice.
		HubPortalSizeOnEnable.OnChange -= HubPortalSizeOnEnable_OnChange;
		HubPortalSizeOnEnable.OnChange += HubPortalSizeOnEnable_OnChange;
		var splitShapes = PaletteBehaviour.Instance.splitShapes;
		if (!splitShapes.Contains(inner))
		{
			splitShapes.Add(inner);
		}
		animator.SetBool("big", true);
		GetComponent<Animator>().Play("FadeIn", -1, 0);
		if (Application.isPlaying && handler != null)
		{
			// One animation second then lasts one beat; for example, 0.5 s per beat gives speed 2.
			animator.speed = (1f / handler.TimePerBeat);
		}
	}
	private void OnDisable()
	{
		HubPortalSizeOnEnable.OnChange -= HubPortalSizeOnEnable_OnChange;
		var splitShapes = PaletteBehaviour.Instance.splitShapes;
		if (splitShapes.Contains(inner))
		{
			splitShapes.Remove(inner);
		}
	}
	private void HubPortalSizeOnEnable_OnChange(bool big)
	{
		// The flag is inverted: a big hub portal makes this portal small.
		animator.SetBool("big", !big);
	}
	protected override void Update()
	{
		base.Update();
		inner.position = transform.position;
		inner.radius = innerRadius + extraRadius + beatRadius;
	}
	protected override void Action(float inf)
	{
		// Example: inf 0.5 and beatInfluence 0.4 give a beatRadius of 0.2, so innerRadius 1.8
		// grows to 2.0.
		beatRadius = inf * beatInfluence;
	}
	public virtual string GetData()
	{
		return PaletteName;
	}
	public virtual void SetData(string data)
	{
		PaletteName = data;
	}
}
