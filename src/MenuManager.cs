/*
 * Keeps a stack of open menus and sends cancel and pause input to the topmost one. When the stack
 * is empty, that input opens the pause menu and pauses the game instead. OpenMenu pushes a menu
 * and dims or hides the menus beneath it, saving the current selection once for each. It also
 * orders canvases and cameras so the new menu draws above the previous one. CloseMenu accepts only
 * the top menu, and CloseTopMenu restores the dimmed menus and their selections in the same order.
 * The class also finds prefabs, registered menu cameras and input icons for Rewired players.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Rewired;
using System.Linq;
using DigitalRuby.Tween;
using System.Diagnostics;
using Moments;
using Debug = UnityEngine.Debug;

public class MenuManager : Singleton<MenuManager>
{
    public bool showMenuOnAwake = true;
    public EventSystem eventSystem;
    public Menu[] menuPrefabs;

    /// <summary>
    /// The top is the active menu. OpenMenu pushes and CloseTopMenu pops, so opening and closing
    /// must stay paired.
    /// </summary>
    private Stack<Menu> menuStack = new Stack<Menu>();
    /// <summary>
    /// OpenMenu pushes one entry for each menu it dims, and CloseTopMenu pops one for each menu it
    /// restores. Both loops walk the menu stack in the same order and stop at the same menu, which
    /// keeps the two stacks aligned.
    /// </summary>
    private Stack<GameObject> selectedObjectsStack = new Stack<GameObject>();
    private IList<Player> rePlayers;

    public delegate void MenuDelegate(Menu targetMenu, Menu prevMenu);
    /// <summary>
    /// Receives the opened menu and the previous top, or null if the stack was empty. It is not
    /// raised when preload is true.
    /// </summary>
    public static event MenuDelegate OnMenuOpened;
    public static event MenuDelegate OnMenuClosed;

    [Header("Cameras")]
    [ShowInInspector]
    public Dictionary<Menu.TargetCamera, Camera> menuCameraDict = new Dictionary<Menu.TargetCamera, Camera>();

    [Header("Data")]
    public ControllerButtonIconMap[] controllerButtonIconMaps = null;
    public KeyboardIconMap keyboardIconMap = null;


    #region Awake/Start/Update
    void Awake()
    {
        // The cursor stays hidden until a menu with showCursor set opens.
        Cursor.visible = false;

        // The player list is read once here and scanned by Update every frame.
        rePlayers = ReInput.players.GetPlayers();
        UserNotificationHandler.Instance.Clear();
    }

    void Start()
    {
        if (showMenuOnAwake)
        {
            MainMenu.Show();
            ControllerDetectionPrompt.Show(0, PlayerManager.Instance.AssignController);
        }
    }

    /// <summary>
    /// While loading, input is ignored unless level select is open. The system player's Cancel is
    /// checked first. Otherwise the first player pressing Pause or Cancel wins, and the breaks
    /// allow at most one CancelPressed per frame.
    /// </summary>
    void Update()
    {
        // On system player cancel pressed, exit menu
        if (GameManager.Instance.CurrentState == GameManager.GameState.loading
            && !LevelSelectMenu.IsOpen)
            return;

        if (ReInput.players.GetSystemPlayer().GetButtonDown("Cancel"))
        {
            CancelPressed();
        }
        else
        {
            // Else, check all players
            foreach (Player rePlayer in rePlayers)
            {
                if (rePlayer.GetButtonDown("Pause"))
                {
                    CancelPressed();
                    break;
                }

                if (rePlayer.GetButtonDown("Cancel"))
                {
                    CancelPressed();
                    break;
                }
            }

        }
    }

    /// <summary>
    /// With an empty stack, this opens the pause menu and pauses the game. Otherwise it forwards to
    /// the top menu's OnBackPressed. A destroyed menu compares equal to null under Unity's
    /// equality, so it is popped and this press does nothing more.
    /// </summary>
    public void CancelPressed() // called by SystemPlayer's onButtonDown("Cancel")
    {
        if (menuStack.Count <= 0)
        {
            PauseMenu.Show();
            GameManager.Instance.PauseGame();
        }
        else
        {
            if (menuStack.Peek() == null) // Delete current stack menu if parent object was deleted
            {
                Debug.Log("Top of menuStack was null. Removing null top menu");
                menuStack.Pop();
            }
            else
                menuStack.Peek().OnBackPressed();
        }


    }
    #endregion

    #region Instantiation/Stacking
    /// <summary>
    /// Instantiate a menu prefab.
    /// </summary>
    public void CreateInstance<T>() where T : Menu
    {
        // GetPrefab throws if no prefab of that type is listed. The instance is parented under the
        // manager.
        var prefab = GetPrefab<T>();
        Instantiate(prefab, transform);
    }

    /// <summary>
    /// With preload set, OnMenuOpened is not raised and the flag is passed on to
    /// OnAfterInitialized.
    /// </summary>
    public void OpenMenu(Menu instance, bool preload = false)
    {
        Menu prevMenu = null;

        // handling current stack
        if (menuStack.Count > 0)
        {
            prevMenu = menuStack.Peek();

            if (instance.disableMenusUnderneath)
            {
                // Stack enumeration runs from top to bottom. It stops after a menu that itself
                // disabled the menus below it, because those were already dimmed when it opened.
                // Example: with Main at the bottom and Options (disabling) on top, opening YesNo
                // dims only Options.
                foreach (var menu in menuStack)
                {
                    selectedObjectsStack.Push(eventSystem.currentSelectedGameObject);
                    CanvasGroup canvasGroup = menu.GetComponent<CanvasGroup>();
                    if (canvasGroup != null)
                    {
                        // CanvasGroup is available, use it.
                        canvasGroup.alpha = instance.alphaMenuUnderneath;
                        canvasGroup.interactable = false;
                    }
                    else
                    {
                        // No CanvasGroup, disable render objects
                        // (initial behaviour is being overwritten, avoiding 
                        //  them being rendered)
                        menu.gameObject.SetActive(false);
                    }

                    if (menu.disableMenusUnderneath)
                        break;
                }
            }

            // Camera Ordering
            var curMenuCanvas = instance.GetComponent<Canvas>() ?? instance.GetComponentInChildren<Canvas>();
            // The menu underneath may have been deactivated above, so its inactive children are
            // searched too.
            var prevMenuCanvas = prevMenu.GetComponent<Canvas>() ?? prevMenu.GetComponentInChildren<Canvas>(true);

            // This camera comes from the dictionary with renderInScreen ignored, so the depth
            // changes below apply to it. It is null if that camera type is unregistered.
            var curCam = GetMenuCamera(instance.targetCamera, false);
			// This starts as whatever camera the previous canvas renders with.
			var prevCam = prevMenuCanvas.worldCamera;

            if (instance.preservePreviousCamera)
            {
                // The new canvas shares the previous camera and no camera depths change.
                curMenuCanvas.worldCamera = prevCam;
            }
            else
            {
                curMenuCanvas.worldCamera = GetMenuCamera(instance.targetCamera, instance.renderInScreen);

                // A previous menu rendered through the screen camera is ordered against its
                // dictionary camera instead.
                if(prevMenu.renderInScreen)
                    prevCam = GetMenuCamera(prevMenu.targetCamera, false);

                // The new camera draws one step above the previous one. Example: a previous depth
                // of 3 gives 4.
                if (prevCam != null)
                    curCam.depth = prevCam.depth + 1;
                
                // The main game camera is forced to depth -1, which overrides the ordering above.
                if (instance.targetCamera == Menu.TargetCamera.MainGameCamera)
                    curCam.depth = -1;
            }

            // Example: a previous sorting order of 10 gives 11, so the new canvas draws on top
            // when both share a camera.
            curMenuCanvas.sortingOrder = prevMenuCanvas.sortingOrder + 1;
            // The canvas sits 5 units past the near clip plane. Example: a near plane of 0.3 gives
            // 5.3.
            curMenuCanvas.planeDistance = curMenuCanvas.worldCamera.nearClipPlane + 5f;
        }
        else
        {
            // Only change the camera for the very top menu
            var canvas = instance.GetComponent<Canvas>() ?? instance.GetComponentInChildren<Canvas>();
            // With no menu underneath, there is nothing to order against, so only this canvas's
            // camera is set.
            canvas.worldCamera = GetMenuCamera(instance.targetCamera, instance.renderInScreen);
            canvas.planeDistance = canvas.worldCamera.nearClipPlane + 5f;

            if (instance.targetCamera == Menu.TargetCamera.MainGameCamera)
            {
                var maincam = GetMenuCamera(instance.targetCamera, false);
                if (maincam != null)
                    maincam.depth = -1;
            }
        }

        // The push happens after camera setup, so Peek above still returned the previous menu.
        menuStack.Push(instance);

        // Set Event System
        eventSystem.SetSelectedGameObject(null);

        // The selection was cleared just before this, so when firstSelected is missing nothing
        // from the menu underneath stays selected.
        if (instance.firstSelected == null)
        {
            Debug.LogWarningFormat(instance, "No GameObject set as firstSelected");
        }
        else
        {
            eventSystem.SetSelectedGameObject(instance.firstSelected);

            if (eventSystem.currentSelectedGameObject == null)
            {
                Debug.LogErrorFormat(instance, "No GameObject selected");
            }
        }

        Cursor.visible = instance.showCursor;

        // The menu finishes its own setup only after it is on the stack and its selection is set.
        instance.OnAfterInitialized(preload);

        if (!preload)
            OnMenuOpened?.Invoke(instance, prevMenu);
    }

    /// <summary>
    /// Only the top menu can close, and other requests are logged and ignored, so menus must close
    /// in reverse order of opening. Afterwards the cursor follows the new top's showCursor, or is
    /// hidden if the stack is empty.
    /// </summary>
    public void CloseMenu(Menu menu, bool preload = false)
    {
        if (menuStack.Count <= 0)
        {
            Debug.LogErrorFormat(menu, "{0} cannot be closed because menu stack is empty", menu.GetType());
            return;
        }

        if (menuStack.Peek() != menu)
        {
            Debug.LogErrorFormat(menu, "{0} cannot be closed because it is not on top of stack", menu.GetType());
            return;
        }

        CloseTopMenu(preload);

        if (menuStack.Count <= 0)
            Cursor.visible = false;
        else
            Cursor.visible = menuStack.Peek().showCursor;
    }

    /// <summary>
    /// The menu closes after frameDelay frames. With a frameDelay of 0 the loop never yields, so
    /// CloseMenu runs at once inside StartCoroutine.
    /// </summary>
    public void CloseMenuDelayed(Menu menu, int frameDelay = 1, bool preload = false)
    {
        StartCoroutine(CloseMenuDelayedCoroutine(menu, frameDelay, preload));
    }
    IEnumerator CloseMenuDelayedCoroutine(Menu menu, int frameDelay = 1, bool preload = false)
    {
        for (int i = 0; i < frameDelay; i++)
            yield return null;
        CloseMenu(menu, preload);
    }

    /// <summary>
    /// OnMenuClosed fires before the menu is deactivated. It receives the new top as prevMenu, or
    /// null.
    /// </summary>
    private void CloseTopMenu(bool preload = false)
    {
        Menu closingMenu = menuStack.Pop();
        Menu prevMenu = null;

        // handling menu underneath
        if (menuStack.Count > 0)
        {
            prevMenu = menuStack.Peek();
        }

        if (!preload)
            OnMenuClosed?.Invoke(closingMenu, prevMenu);

        // The menu is deactivated rather than destroyed, so the same instance can be opened again.
        closingMenu.gameObject.SetActive(false);

        // Only a menu that dimmed the menus underneath pushed their selections in OpenMenu.
        if (!closingMenu.disableMenusUnderneath)
            return;

        // This mirrors the loop in OpenMenu: same top-down order and same break. It pops one saved
        // selection per restored menu, and the last one popped stays selected.
        foreach (var menu in menuStack)
        {
            CanvasGroup canvasGroup = menu.GetComponent<CanvasGroup>();

            if (canvasGroup != null)
            {
                canvasGroup.interactable = true;
                canvasGroup.alpha = 1;
            }
            else
            {
                menu.gameObject.SetActive(true);
            }

            eventSystem.SetSelectedGameObject(selectedObjectsStack.Pop());
            if (menu.disableMenusUnderneath)
                break;
        }
    }
    #endregion

    #region Preload
    /// <summary>
    /// Calls PreLoad on each prefab reference and skips null entries.
    /// </summary>
    public void PreloadAll()
    {
        foreach (var menu in menuPrefabs)
        {
            menu?.PreLoad();
        }
    }
    #endregion

    #region LookupData
    /// <summary>
    /// inScreen overrides targetCamera and searches the scene for CameraRenderToTextureAndScreen on
    /// every call. Otherwise this is a dictionary lookup that returns null for an unregistered
    /// type.
    /// </summary>
    public Camera GetMenuCamera(Menu.TargetCamera targetCamera, bool inScreen)
    {
        if (inScreen)
            return FindObjectOfType<CameraRenderToTextureAndScreen>().GetComponent<Camera>();

        if (menuCameraDict.ContainsKey(targetCamera))
            return menuCameraDict[targetCamera];
        else
            return null;
    }

    /// <summary>
    /// The first prefab assignable to T is returned. Because derived types match too, the order of
    /// menuPrefabs matters.
    /// </summary>
    public T GetPrefab<T>() where T : Menu
    {
        foreach (var menu in menuPrefabs)
        {
            var tMenu = menu as T;
            if (tMenu != null)
            {
                return tMenu;
            }
        }

        throw new MissingReferenceException("No Prefab of type " + typeof(T) + " found!");
    }

    /// <summary>
    /// Matches by comparing the controller's name with JoystickMap.ControllerName. A null
    /// controller returns null.
    /// </summary>
    public ControllerButtonIconMap GetControllerButtonIconMapByController(Controller controller)
    {
        foreach (var map in controllerButtonIconMaps)
        {
            if (controller != null && map.JoystickMap.ControllerName == controller.name)
                return map;
        }
        return null;
    }

    /// <summary>
    /// The controller chosen is the last active one, else the first connected one, else the
    /// keyboard when forced. Each element map bound to actionId on that controller overwrites the
    /// previous match, so the last one wins. When descriptiveName is set, only maps with that name
    /// count.
    /// </summary>
    public Sprite GetSpriteByAction(int rePlayerId, int actionId, string descriptiveName = "", bool skipDisabledMaps = true, bool showKeyboardKeysOnly = false)
    {
        Player rePlayer = ReInput.players.GetPlayer(rePlayerId);
        Controller controller = rePlayer.controllers.GetLastActiveController();
        ControllerButtonIconMap iconMap;

        if(controller == null)
        {
            // If player has not been using a controller yet, try to get at least one working controller
            foreach(Controller availableController in rePlayer.controllers.Controllers)
            {
                if(availableController.isConnected)
                {
                    controller = availableController;
                    break;
                }
            }
        }

        // This overrides any joystick picked above.
        if (showKeyboardKeysOnly)
            controller = rePlayer.controllers.Keyboard;

        ActionElementMap[] actionElementMaps = rePlayer.controllers.maps.ElementMapsWithAction(actionId, skipDisabledMaps);

        // These stay -1 and None when no element map matches.
        int targetElemId = -1;
        KeyCode keycode = KeyCode.None;

        foreach (var elemMap in actionElementMaps)
        {
            if(elemMap.actionId == actionId && elemMap.controllerMap.controller == controller)
            {
                if(!string.IsNullOrEmpty(descriptiveName))
                {
                    if (elemMap.actionDescriptiveName == descriptiveName)
                    {
                        targetElemId = elemMap.elementIdentifierId;
                        keycode = elemMap.keyCode;
                    }
                }
                else
                {
                    targetElemId = elemMap.elementIdentifierId;
                    keycode = elemMap.keyCode;
                }
            }
        }

        // Get Sprite
        iconMap = GetControllerButtonIconMapByController(controller);
        // The keyboard icon map is used whenever no ControllerButtonIconMap matches the
        // controller's name.
        if(iconMap != null)
            return iconMap.GetSpriteByElementId(targetElemId);
        else if (keyboardIconMap != null)
            return keyboardIconMap.GetIcon(keycode);

        // controller is null here if no controller is connected.
        Debug.LogErrorFormat("No ControllerButtonIconMap found for {0}", controller?.name);
        return null;
    }

    /// <summary>
    /// The first camera registered for a type is kept, and later ones are ignored until it is
    /// unregistered.
    /// </summary>
    public void RegisterCamera(MenuCamera reference)
    {
        if (!menuCameraDict.ContainsKey(reference.MenuCameraType))
        {
            menuCameraDict.Add(reference.MenuCameraType, reference.Camera);
        }
    }

    /// <summary>
    /// Removes the entry for that type whichever camera it holds.
    /// </summary>
    public void UnregisterCamera(MenuCamera reference)
    {
        if (menuCameraDict.ContainsKey(reference.MenuCameraType))
        {
            menuCameraDict.Remove(reference.MenuCameraType);
        }
    }
    #endregion

}
