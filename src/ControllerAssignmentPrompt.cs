/*
 * Waits for a button press from any controller other than a keyboard or mouse, then reports that
 * controller to the caller and closes. Show opens the singleton menu and stores the player id and
 * callback. Update polls every controller on each frame. Hide passes the captured controller to
 * the callback, raises OnControllerAssignmentChanged only when a controller was captured, and
 * closes the menu.
 */
using System;
using Rewired;
using UnityEngine;

public class ControllerAssignmentPrompt : Menu<ControllerAssignmentPrompt>
{
    private Action<int, Controller, int, bool> callback;

    private int playerId;
    private Controller controller;
    [SerializeField] private bool clearAllControllers;

    public int PlayerId => playerId;
    public Controller Controller => controller;

    public static event Action<int, Controller> OnControllerAssignmentChanged;

    public static void Show(int playerId, Action<int, Controller, int, bool> callback)
    {
        Open(false);
        // Stored on the instance so that the static Hide can read them back when a controller is
        // picked.
        Instance.playerId = playerId;
        Instance.callback = callback;
    }

    public static void Hide()
    {
        if (Instance.callback != null)
        {
            Instance.callback(Instance.playerId, Instance.controller, Instance.inputLayoutId, Instance.clearAllControllers);
        }

        if (Instance.Controller != null)
        {
            OnControllerAssignmentChanged?.Invoke(Instance.PlayerId, Instance.Controller);
        }

        Close(false);
    }

    public override void OnBackPressed()
    {
        // Clearing the field means a later Hide passes null to the callback and raises no change
        // event.
        controller = null;
        base.OnBackPressed();
    }

    protected override void Update()
    {
        base.Update();

        foreach (var j in ReInput.controllers.Controllers)
        {
            if (j.type == ControllerType.Keyboard || j.type == ControllerType.Mouse)
                continue;

            // GetAnyButtonDown fires only on the frame a button goes down, so a button already
            // held when the prompt opens is ignored.
            if (j.GetAnyButtonDown())
            {
                // The first controller that presses is taken, even when several press together.
                controller = j;
                Hide();
                return;
            }
        }
    }

    int inputLayoutId = -1;

}
