/*
 * Gives a renderer its own copy of its material while enabled and brightens that copy each time
 * the base class calls Action. On disable it puts the original material back and destroys the
 * copy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class SelectedModuleBehavior : OnRhythmPeriodic {
	
	public Renderer PanelRenderer;

	protected Material m_originalMaterial;

	void OnEnable() {
		m_originalMaterial = PanelRenderer.sharedMaterial;
		PanelRenderer.material = new Material(m_originalMaterial);
	}

	/// <summary>
	/// Adds value along the direction of the original RGB, so (0.5, 0, 0) with value 0.2 becomes
	/// (0.7, 0, 0). Starting from the saved original each time keeps changes from adding up over
	/// calls, and alpha is set to 1.
	/// </summary>
	protected override void Action(float value) {
		Vector3 color = (Vector4)m_originalMaterial.color;
		Vector3 brightened = color + (color.normalized * value);
		PanelRenderer.sharedMaterial.color = new Color(brightened.x, brightened.y, brightened.z);
	}

	/// <summary>
	/// sharedMaterial still holds the copy made in OnEnable, so the copy is read before the
	/// original is put back.
	/// </summary>
	void OnDisable() {
		Material materialCopy = PanelRenderer.sharedMaterial;
		PanelRenderer.sharedMaterial = m_originalMaterial;
		Destroy(materialCopy);
	}
}
