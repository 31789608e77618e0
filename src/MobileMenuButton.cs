/*
 * Runs a single on-screen menu button by following MenuManager's open and close events. Each event
 * maps to one of four states: hidden over the main menu, a play sprite over the pause menu, a back
 * sprite over any other menu, and a pause sprite once no menu is left. Hiding turns off only the
 * Image and the Button, so the object stays active.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MobileMenuButton : MonoBehaviour
{

    [SerializeField] private Sprite imagePlay;
    [SerializeField] private Sprite imagePause;
    [SerializeField] private Sprite imageBack;
    private Image imageComp;
    private Button button;

    private void Awake()
    {
        imageComp = GetComponent<Image>();
        button = GetComponent<Button>();
    }


    private void OnEnable()
    {
        // The handlers are subscribed while the component is enabled. They keep running while the
        // button is hidden, because SetActive turns off only the Image and the Button.
        MenuManager.OnMenuOpened += MenuManager_OnMenuOpened;
        MenuManager.OnMenuClosed += MenuManager_OnMenuClosed;

    }
    private void OnDisable()
    {
        MenuManager.OnMenuOpened -= MenuManager_OnMenuOpened;
        MenuManager.OnMenuClosed -= MenuManager_OnMenuClosed;
    }

    /// <summary>
    /// Only the menu that was just opened decides the state; underlyingMenu is not read here.
    /// </summary>
    private void MenuManager_OnMenuOpened(Menu targetMenu, Menu underlyingMenu)
    {
        if(targetMenu is MainMenu)
        {
            SetState((int)State.invisible);
        }
        else if(targetMenu is PauseMenu)
        {
            SetState((int)State.pause);
        }
        else
        {
            SetState((int)State.back);
        }
    }

    /// <summary>
    /// The menu now on top decides the state; a null value means no menu is left, so the pause
    /// sprite is shown.
    /// </summary>
    private void MenuManager_OnMenuClosed(Menu targetMenu, Menu underlyingMenu)
    {
        if(underlyingMenu == null)
        {
            SetState((int)State.resume);
        }
        else if(underlyingMenu is MainMenu)
        {
            SetState((int)State.invisible);
        }
        else if(underlyingMenu is PauseMenu)
        {
            SetState((int)State.pause);
        }
        else
        {
            SetState((int)State.back);
        }
    }

    /// <summary>
    /// The state arrives as an int, and a value outside the four enum members leaves the button
    /// unchanged.
    /// </summary>
    private void SetState(int state)
    {
        switch (state)
        {
            case (int)State.invisible:
                SetActive(false);
                break;
            case (int)State.resume:
                // The sprites cross over: the resume state shows the pause sprite, and the pause
                // state shows the play sprite.
                imageComp.sprite = imagePause;
                SetActive(true);                
                break;
            case (int)State.pause:
                imageComp.sprite = imagePlay;
                SetActive(true);
                break;
            case (int)State.back:
                imageComp.sprite = imageBack;
                SetActive(true);
                break;
            default:
                return;
        }
    }

    private void SetActive(bool state)
    {
        imageComp.enabled = state;
        button.enabled = state;
    }

    private enum State
    {
        invisible,
        resume,
        pause,
        back
    }

}
