/*
 * Makes a selectable interactable only while some joystick is assigned to the configured Rewired
 * player. It re-checks on enable and whenever a controller connects or disconnects or
 * ControllerAssignmentPrompt reports an assignment change. It subscribes on enable and
 * unsubscribes on disable.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InteractableIfJoystickAssigned : MonoBehaviour {
    /// <summary>
    /// The Rewired player whose joystick assignment decides interactability.
    /// </summary>
    [SerializeField] private int playerId;
    private Selectable selectable;
    private void Awake() {
        selectable = GetComponent<Selectable>();
    }

    private void OnEnable() {
        // Checking on enable picks up changes made while disabled, since no events are handled
        // then.
        UpdateState();
        // Each add is preceded by a remove, so a handler is never registered twice.
        ReInput.ControllerConnectedEvent -= ReInput_ControllerConnectedEvent;
        ReInput.ControllerConnectedEvent += ReInput_ControllerConnectedEvent;
        ReInput.ControllerDisconnectedEvent -= ReInput_ControllerDisconnectedEvent;
        ReInput.ControllerDisconnectedEvent += ReInput_ControllerDisconnectedEvent;
        ControllerAssignmentPrompt.OnControllerAssignmentChanged -= ControllerAssignmentPrompt_OnControllerAssignmentChanged;
        ControllerAssignmentPrompt.OnControllerAssignmentChanged += ControllerAssignmentPrompt_OnControllerAssignmentChanged;

    }

    private void OnDisable() {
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

    void UpdateState() {
        // The first joystick found assigned to the player settles the result; other controller
        // types are ignored.
        foreach (var controller in ReInput.controllers.Controllers) {
            if (controller.type == ControllerType.Joystick &&
                ReInput.controllers.IsControllerAssignedToPlayer(ControllerType.Joystick, controller.id, playerId)) {
                SetComponentState(true);
                return;
            }
        }
        SetComponentState(false);
    }


    /// <summary>
    /// Depends on Awake having found a Selectable on this object.
    /// </summary>
    void SetComponentState(bool state) {
        selectable.interactable = state;
    }
}
