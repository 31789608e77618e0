/*
 * Overlay that shows the game's reset countdown each frame and closes on any button press.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FestivalResetMenu : Menu<FestivalResetMenu>
{
	public Text countdownTimerText;

	public static void Show()
	{
		Open(false);
	}

	public static void Hide()
	{
		Close(false);
	}

    protected override void Update()
    {
        base.Update();

		// The cast truncates, so a countdown of 4.9 shows as 4.
		countdownTimerText.text = $"{(int)GameManager.Instance.ResetCountdownTime}";

        // If any button was pressed, close the menu.
		if (PlayerManager.Instance.GetAnyButtonDown)
        {
            Hide();
        }
    }
}
