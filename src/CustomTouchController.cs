/*
 * Forwards the direction from the PlayerTouchInput on the same object into the Rewired custom
 * controller with source id 3. On each Rewired input-source update, it writes the direction's x to
 * axis 0 and its y to axis 1, or zeroes both axes.
 */
using UnityEngine;
using Rewired;

[RequireComponent(typeof(PlayerTouchInput))]
public class CustomTouchController : MonoBehaviour {
    public const int CustomControllerId = 3;

    private PlayerTouchInput touchInput;
    private CustomController touchController;

    private void Awake() {
        touchInput = GetComponent<PlayerTouchInput>();
        touchController = ReInput.controllers.GetFirstCustomControllerWithSourceId( CustomControllerId );
    }

    private void OnEnable() {
        // Removing the handler before adding it keeps a second OnEnable from subscribing it twice.
        ReInput.InputSourceUpdateEvent -= ReInput_InputSourceUpdateEvent;
        ReInput.InputSourceUpdateEvent += ReInput_InputSourceUpdateEvent;
    }

    private void OnDisable() {
        ReInput.InputSourceUpdateEvent -= ReInput_InputSourceUpdateEvent;
    }

    private void ReInput_InputSourceUpdateEvent() {
        if(touchInput.GetAnyDirectionButtonUp()) {
            touchController.SetAxisValue( 0, touchInput.GetInputDirection().x );
            touchController.SetAxisValue( 1, touchInput.GetInputDirection().y );
        }
        else {
            touchController.SetAxisValue( 0, 0 );
            touchController.SetAxisValue( 1, 0 );
        }
    }
}
