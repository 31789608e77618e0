/*
 * Asks a confirm-or-cancel question, optionally with a localised text key, a countdown that
 * answers no when it expires, and a choice of which button starts selected. Hide closes the menu
 * first and then runs the callback for the answer; back presses and the timer both answer no.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Polyglot;
using System.Collections;

public class YesNoMenu : Menu<YesNoMenu>
{
    public LocalizedText localizedText;
    public GameObject confirmButton;
    public GameObject cancelButton;
    private Action onConfirm;
    private Action onCancel;
    private Coroutine timerCoroutine;
    public static void Show(Action onConfirmAction, string locaKey = "", Action onCancelAction = null, float timer = 0f, bool selectConfirm = true, bool confirmOnly = false)
    {
        YesNoMenu.Open(false);

        // Set Navigation behavior
        if (Instance.cancelButton != null && Instance.confirmButton != null)
        {
            Instance.cancelButton.SetActive(!confirmOnly);
            Selectable confirm = Instance.confirmButton.GetComponent<Selectable>();
            var nav = confirm.navigation;
            // With confirmOnly the cancel button is hidden, so left navigation from confirm is
            // cleared instead of pointing to it.
            nav.selectOnLeft = confirmOnly ? null : Instance.cancelButton.GetComponent<Selectable>();
            confirm.navigation = nav;
        }

        // An empty key leaves the previous text in place.
        if (!string.IsNullOrEmpty(locaKey))
            Instance.localizedText.Key = locaKey;

        Instance.onConfirm = onConfirmAction;
        Instance.onCancel = onCancelAction;

        // A countdown of a dialog still open would answer this one.
        Instance.StopAllCoroutines();
        if (timer > 0)
            Instance.timerCoroutine = Instance.StartCoroutine(Instance.CancelTimerCoroutine(timer));

        if (selectConfirm)
        {
            if (Instance.confirmButton != null)
                Singleton<MenuManager>.Instance.eventSystem.SetSelectedGameObject(Instance.confirmButton);
        }
        else
        {
            if (Instance.cancelButton != null)
                Singleton<MenuManager>.Instance.eventSystem.SetSelectedGameObject(Instance.cancelButton);
        }

    }

    public static void Hide(bool result)
    {
        // Stops the countdown so it cannot answer again after a manual answer.
        YesNoMenu.Instance.StopAllCoroutines();
        YesNoMenu.Instance.timerCoroutine = null;
        // Closing before the callback lets the callback show another dialog on this same instance.
        YesNoMenu.Close(false);
        if (result)
        {
            YesNoMenu.Instance.onConfirm?.Invoke();
        }
        else
        {
            YesNoMenu.Instance.onCancel?.Invoke();
        }
    }

    public override void OnBackPressed()
    {
        OnNoPressed();
    }

    IEnumerator CancelTimerCoroutine(float timer)
    {
        // Counts unscaled seconds per frame, so timer 5 answers no after about five real seconds
        // even while timeScale is zero.
        for (float t = 0; t < timer; t += Time.unscaledDeltaTime)
            yield return null;

        OnNoPressed();
    }

    public void OnYesPressed()
    {
        Hide(true);
    }

    public void OnNoPressed()
    {
        Hide(false);
    }
}
