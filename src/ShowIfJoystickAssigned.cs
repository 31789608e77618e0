/*
 * Enables a set of behaviours when a joystick is assigned to the given Rewired player and disables
 * them otherwise, writing that joystick's name into a Text. The state is worked out again on
 * enable, when a controller connects or disconnects, and when ControllerAssignmentPrompt reports
 * an assignment change. These subscriptions exist only while the component is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using Object = UnityEngine.Object;

public class ShowIfJoystickAssigned : MonoBehaviour {

	[SerializeField]
	private int playerId;
	[SerializeField]
	private Behaviour[] behaviours;
	[SerializeField]
	private Text textComponent;

	/// <summary>
	/// If the field is unset, a Text on this object is used. It may still be null, which
	/// UpdateState allows.
	/// </summary>
	void Awake() {
		if (textComponent == null) {
			textComponent = GetComponent<Text>();
		}
	}
	
	void OnEnable() {
		UpdateState();
		// Each handler is removed before it is added, so enabling again never leaves a duplicate
		// handler.
		ReInput.ControllerConnectedEvent -= ReInput_ControllerConnectedEvent;
		ReInput.ControllerConnectedEvent += ReInput_ControllerConnectedEvent;
		ReInput.ControllerDisconnectedEvent -= ReInput_ControllerDisconnectedEvent;
		ReInput.ControllerDisconnectedEvent += ReInput_ControllerDisconnectedEvent;
		ControllerAssignmentPrompt.OnControllerAssignmentChanged -= ControllerAssignmentPrompt_OnControllerAssignmentChanged;
		ControllerAssignmentPrompt.OnControllerAssignmentChanged += ControllerAssignmentPrompt_OnControllerAssignmentChanged;
	}

	void OnDisable() {
		ReInput.ControllerConnectedEvent -= ReInput_ControllerConnectedEvent;
		ReInput.ControllerDisconnectedEvent -= ReInput_ControllerDisconnectedEvent;
		ControllerAssignmentPrompt.OnControllerAssignmentChanged -= ControllerAssignmentPrompt_OnControllerAssignmentChanged;
	}

	private void ReInput_ControllerDisconnectedEvent(ControllerStatusChangedEventArgs obj) {
		UpdateState();
	}

	private void ReInput_ControllerConnectedEvent(ControllerStatusChangedEventArgs obj) {
		UpdateState();
	}

	private void ControllerAssignmentPrompt_OnControllerAssignmentChanged(int arg1, Controller arg2) {
		UpdateState();
	}

	/// <summary>
	/// The first assigned joystick in controller order wins and its name is shown. When none is
	/// found, the text keeps whatever it last held and only the behaviours are turned off.
	/// </summary>
	void UpdateState() {
		foreach (var joystick in ReInput.controllers.Controllers) {
			// Don't care about assignments for keyboards and mice
			if (joystick.type != ControllerType.Joystick) continue;

			// Is this joystick assigned to the given player?
			if (ReInput.controllers.IsControllerAssignedToPlayer(ControllerType.Joystick, joystick.id, playerId)) {
				if (textComponent != null) {
					textComponent.text = joystick.name;
				}
				SetComponentState(true);
				return;
			}
		}
		SetComponentState(false);
	}

	void SetComponentState(bool state) {
		foreach (var behaviour in behaviours) {
			behaviour.enabled = state;
		}
	}
}
