/*
 * Waits for a held button on any controller except a mouse, keyboard included, and passes that
 * controller to the caller's callback before closing. Show opens the menu and stores the player id
 * and callback. Update polls each frame and calls Hide on the first controller that matches.
 * Unlike the assignment prompt, it raises no change event, and the back button does not close it.
 */
using System;
using Rewired;
using UnityEngine;

public class ControllerDetectionPrompt : Menu<ControllerDetectionPrompt>
{
    private Action<int, Controller, int, bool> callback;

    private int playerId;
    private Controller controller;
    private bool clearAllControllers;

    public int PlayerId => playerId;
    public Controller Controller => controller;

    public static void Show(int playerId, Action<int, Controller, int, bool> callback)
    {
        Open(false);
        // Stored on the instance so that the static Hide can pass them to the callback.
        Instance.playerId = playerId;
        Instance.callback = callback;
    }

    public static void Hide()
    {
        if (Instance.callback != null)
        {
            Instance.callback(Instance.playerId, Instance.controller, Instance.inputLayoutId, Instance.clearAllControllers);
        }

        Close(false);
    }

    /// <summary>
    /// Overrides the base handling with nothing, so back presses are ignored while the prompt is
    /// open.
    /// </summary>
    public override void OnBackPressed()
    {

    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    protected override void Update()
    {
        base.Update();

        foreach (var j in ReInput.controllers.Controllers)
        {
            if (j.type == ControllerType.Mouse)
                continue;

            // GetAnyButton is true for as long as a button is held, not only on the frame it goes
            // down, so a button already held when the prompt opens is taken on the first frame.
            if (j.GetAnyButton())
            {
                controller = j;
                Hide();
                return;
            }
        }
    }

    private void SwitchControllerListener_JoystickSelectedEvent(Joystick obj)
    {
        Singleton<PlayerManager>.Instance.AssignController(0, obj, 0, true);
        Hide();
    }

    private void SwitchControllerListener_JoysticksCombinedEvent(Joystick joystick1, Joystick joystick2)
    {

    }

    private void ReInput_ControllerConnectedEvent(ControllerStatusChangedEventArgs obj)
    {
        ReInput.ControllerConnectedEvent -= ReInput_ControllerConnectedEvent;

        SwitchControllerListener_JoystickSelectedEvent(obj.controller as Joystick);
    }

    int inputLayoutId = -1;
}
