/*
 * Controls screen whose button handlers route per-player actions. Controller reassignment goes to
 * the player manager, MIDI learning goes to a MIDI controller that Awake finds once in the scene,
 * and input remapping opens the reassign menu.
 */
using UnityEngine;

public class ControlsMenu : Menu<ControlsMenu>
{
    private MIDICustomController customController;

    protected override void Awake()
    {
        base.Awake();
        // This may find nothing, so LearnMidi checks for null before use.
        customController = FindObjectOfType<MIDICustomController>();
    }

    public static void Show()
    {
        Open(false);
    }



    public void AssignController(int playerId)
    {
        PlayerManager.Instance.ReassignController(playerId);
    }

    public void LearnMidi(int playerId)
    {
        if (customController == null)
        {
            Debug.LogErrorFormat("No MIDICustomController instance found!");
            return;
        }

        customController.Learn(playerId, false);
    }

    public void OpenReassignInputPrompt(int playerId)
    {
        ReassignInputMenu.Show(playerId, 2, new int[] { 4, 4, 5, 5 });
    }
}
