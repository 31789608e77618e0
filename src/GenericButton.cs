using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

/// <summary>
/// A base class for all buttons
/// </summary>
[RequireComponent(typeof(Button))]
public abstract class GenericButton : MonoBehaviour
{
    protected Button button;
    protected Text text;
    protected Menu parentMenu;

    [SerializeField]
    protected bool closeAfterAction;

    /// <summary>
    /// Subclasses that override Awake must call this base. Otherwise button stays null and clicks
    /// never reach Action.
    /// </summary>
    protected virtual void Awake()
    {
        parentMenu = GetComponentInParent<Menu>();
        button = GetComponent<Button>();
        button.onClick.AddListener(Action);
        // text is the first Text found below the button and may be null.
        text = button.gameObject.GetComponentInChildren<Text>();
    }

    /// <summary>
    /// What does this button do when it's pressed?
    /// </summary>
    protected abstract void Action();
}
