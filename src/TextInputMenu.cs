/*
 * Prompts for a line of text and passes it to a confirm callback, or runs an optional cancel
 * callback on cancel or back. One Show overload sets the title and button labels; the other
 * pre-fills the field and moves selection to the confirm button when editing ends. Both store the
 * callbacks on the single instance, so a new Show replaces the previous ones.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class TextInputMenu : Menu<TextInputMenu>
{
    public Text labelText;
    public InputField inputField;
    public Text confirmText;
    public Text cancelText;
    private Action<string> onConfirm;
    private Action onCancelAction;

    public static void Show(string title, Action<string> onConfirmAction, Action onCancelAction = null, string confirmText = "OK", string cancelText = "Cancel")
    {
        TextInputMenu.Open(false);
        TextInputMenu.Instance.labelText.text = title;
        TextInputMenu.Instance.onConfirm = onConfirmAction;
        TextInputMenu.Instance.onCancelAction = onCancelAction;
        TextInputMenu.Instance.confirmText.text = confirmText;
        TextInputMenu.Instance.cancelText.text = cancelText;
    }

    public static void Show(string placeholder, Action<string> onConfirmAction, Action onCancelAction = null)
    {
        TextInputMenu.Open(false);
        TextInputMenu.Instance.onConfirm = onConfirmAction;
        TextInputMenu.Instance.onCancelAction = onCancelAction;
        TextInputMenu.Instance.inputField.text = placeholder;
        TextInputMenu.Instance.inputField.onEndEdit.AddListener(TextInputMenu.Instance.HandleOnEndEdit);
    }

    public override void OnBackPressed()
    {
        TextInputMenu.Close(false);
        // Closing before the callback runs lets the callback open a new menu without that menu
        // being closed afterwards.
        TextInputMenu.Instance.onCancelAction?.Invoke();
    }

    public void HandleOnEndEdit(string text)
    {
        EventSystem.current.SetSelectedGameObject(confirmText.GetComponentInParent<Button>().gameObject);
    }

    public void OnConfirmPressed()
    {
        // Empty input keeps the menu open and calls nothing.
        if (!string.IsNullOrEmpty(inputField.text))
        {
            TextInputMenu.Close(false);
            TextInputMenu.Instance.onConfirm?.Invoke(inputField.text);
        }
    }

    public void OnCancelPressed()
    {
        OnBackPressed();
    }
}
