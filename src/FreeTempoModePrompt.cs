/*
 * Pressing back closes the prompt through the base menu, then sets the save flag chosen in the
 * inspector to true.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FreeTempoModePrompt : SimpleMenu<FreeTempoModePrompt> {
    [SerializeField, FlagDropdown] private string promptShownFlag;

    public override void OnBackPressed() {
        base.OnBackPressed();
        SaveDataHandler.saveData.SetFlag(promptShownFlag, true);
    }
}
