using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
using Rewired.Utils.Classes.Utility;

/// <summary>
/// Base class for all menus. Extends MonoBehaviour but adds several methods that can be used to manage the menus.
/// Contains abstract methods that a menu must override and also several virtual methods that can be overriden as needed.
/// </summary>
/// <typeparam name="T">The type of the Menu.</typeparam>
public abstract class Menu<T> : Menu where T : Menu<T>
{



    /// <summary>
    /// One instance per menu type. Awake sets it and OnDestroy clears it.
    /// </summary>
    public static T Instance { get; private set; }
    public static bool IsOpen {
        get { return Instance != null && Instance.gameObject.activeSelf; }
    }

    protected virtual void Awake()
    {
        Instance = this as T;
    }

    protected virtual void OnDestroy()
    {
        Instance = null;
    }

    protected virtual void Update()
    {
        // Restores the last remembered selection when focus is lost, for example after a mouse
        // click on empty space.
        if (EventSystem.current.currentSelectedGameObject == null) {
            EventSystem.current.SetSelectedGameObject(selectedObject);
        }

        selectedObject = EventSystem.current.currentSelectedGameObject;
    }

    /// <summary>
    /// Opens the menu.
    /// </summary>
    public override void OpenFromInstance()
    {
        Open();
    }

    /// <summary>
    /// Initialize the Menu (without opening it).
    /// </summary>
    public override void PreLoad()
    {
        // Skips preloading if the menu already exists.
        if (Instance != null)
            return;

        // Preloading creates the instance through a full open and close cycle, leaving it
        // initialized but hidden.
        Open(true);
        Close(true);
    }

    /// <summary>
    /// Opens the menu.
    /// </summary>
    /// <param name="preload">If set to true the menu will be opened preloaded.</param>
    protected static void Open(bool preload=false)
    {
        // CreateInstance must set Instance through Awake, because it is read right after this
        // branch.
        if (Instance == null)
        {
            // Instantiate to new gameobject
            Singleton<MenuManager>.Instance.CreateInstance<T>();
        }
        else {
            Instance.gameObject.SetActive(true);
        }
        
        // Remembers what was selected before opening so the menu can fall back to it.
        Instance.selectedObject = EventSystem.current.currentSelectedGameObject;

        Singleton<MenuManager>.Instance.OpenMenu(Instance,preload);
    }

    /// <summary>
    /// Closes the menu if an instance exists.
    /// </summary>
    /// <param name="preload">If set to true the menu will be closed in its preload state.</param>
    protected static void Close(bool preload=false)
    {
        // Closing without an instance logs an error and does nothing.
        if (Instance == null)
        {
            Debug.LogError("No menu of type " + typeof(T) + " currently opened");
            return;
        }

        Singleton<MenuManager>.Instance.CloseMenu(Instance,preload);
    }

    /// <summary>
    /// Closes the menu with a given frame delay.
    /// </summary>
    /// <param name="frameDelay">The number of frames to wait before closing the menu.</param>
    /// <param name="preload">If set to true the menu will be closed in its preload state.</param>
    /// <remarks>Some action triggers may hide controls which might break the deselecting/reselecting to the previous control.</remarks>
    protected static void CloseDelayed(int frameDelay=1, bool preload=false)
    {
        if (Instance == null)
        {
            Debug.LogError("No menu of type " + typeof(T) + " currently opened");
            return;
        }

        Singleton<MenuManager>.Instance.CloseMenuDelayed(Instance, frameDelay, preload);
    }

    public override void OnBackPressed() {
        Menu<T>.Close();
    }
    public override void OnAfterInitialized(bool preload=false) {}

    protected static void UpdateButtonNavigation(GameObject buttonGroupParent) {
        if (buttonGroupParent == null) {
            Debug.LogErrorFormat("The variable {0} has not been assigned. Cannot update button navigation.", nameof(buttonGroupParent));
            return;
        }
        var buttons = new List<Button>();

        buttonGroupParent.GetComponentsInChildren(buttons);

        // Iterating backwards lets RemoveAt run without skipping entries.
        for (var i = buttons.Count - 1; i >= 0; i--) {
            if (!buttons[i].interactable)
                buttons.RemoveAt(i);
        }
        
        // Links the remaining buttons vertically in hierarchy order, wrapping from last to first.
        // A single button links to itself.
        for (int i = 0; i < buttons.Count; i++) {
            var nav = new Navigation();
            nav.mode = Navigation.Mode.Explicit;

            if (i == 0) {
                nav.selectOnUp = buttons[buttons.Count - 1];
            } else {
                nav.selectOnUp = buttons[i - 1];
            }

            if (i == buttons.Count - 1) {
                nav.selectOnDown = buttons[0];
            } else {
                nav.selectOnDown = buttons[i + 1];
            }

            buttons[i].navigation = nav;
        }
    }

}

/// <summary>
// Base UI abstract class.
/// </summary>
public abstract class Menu : MonoBehaviour
{
    [Tooltip("The GameObject that gets selected by the EventSystem")]
    public GameObject firstSelected;
    public bool renderInScreen;
    public bool preservePreviousCamera;

    protected GameObject selectedObject;
    public GameObject[] disabledInShowcaseBuild;

    /// <summary>
    /// Called by the menu manager; the default closes the menu.
    /// </summary>
    public abstract void OnBackPressed();
    public abstract void OnAfterInitialized(bool preload=false);
    public abstract void OpenFromInstance();
    public abstract void PreLoad();

    [Tooltip("Destroy the GameObject when menu is closed (reduces memory usage)")]
    public bool destroyWhenClosed = true;
    [Tooltip("Disable menus that are under this one in the stack")]
    public bool disableMenusUnderneath = true;
    [Tooltip("Set this to any value between 0 and 1 if you want to fade the menu underneath")]
    [Range(0f, 1f)]
    public float alphaMenuUnderneath = 1;
    [Tooltip("Display the mouse cursor when menu opens?")]
    public bool showCursor = true;

    public enum TargetCamera {
        MainMenuCamera, MainGameCamera, MonitorCloseUp, Camera3, Camera4, Camera5, Camera6, Camera7, Camera8, Camera9
    }

    public TargetCamera targetCamera = TargetCamera.MainGameCamera;
}

/// <summary>
/// Override the base class to make a menu that does not receive extra data.
/// </summary>
/// <typeparam name="T">The type of the Menu.</typeparam>
/// <remarks>The naming convension does not require a "UI" suffix, but each menu should be sufixed with "Menu".</remarks>
public abstract class SimpleMenu<T> : Menu<T> where T : SimpleMenu<T>
{
    public static void Show()
    {
        Open();
    }

    public static void Hide()
    {
        if (Instance != null)
        {
            Close();
        }

    }
}
