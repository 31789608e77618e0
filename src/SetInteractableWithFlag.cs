/*
 * Each time it is enabled, sets the Selectable's interactable state from a save-data flag,
 * inverted when selectableIfOff is set, and can swap an Image's sprite to match. The flag is not
 * checked again while the object stays enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[RequireComponent(typeof(Selectable))]
public class SetInteractableWithFlag : MonoBehaviour {

	[SerializeField, FlagDropdown]
	string flag;

	[SerializeField]
	bool selectableIfOff;

	[Header("Sprite Swap (optional)")]
	public Image Image;
	public Sprite SpriteEnabled;
	public Sprite SpriteDisabled;

	Selectable target;

	void Awake() {
		target = GetComponent<Selectable>();
	}

	void OnEnable() {
		bool interactable = SaveDataHandler.saveData.GetFlag(flag);
		if(selectableIfOff) {
			interactable = !interactable;
		}
		target.interactable = interactable;
		if(Image != null) {
			// The sprite follows the final interactable value, after any inversion.
			Image.sprite = interactable ? SpriteEnabled : SpriteDisabled;
		}
	}
}
