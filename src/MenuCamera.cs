using UnityEngine;

/// <summary>
/// A camera that menus can be shown through; it registers itself with the MenuManager under its
/// type while enabled.
/// </summary>
[RequireComponent(typeof(Camera))]
public class MenuCamera : MonoBehaviour
{
    [SerializeField]
    private Menu.TargetCamera menuCameraType;

    public Menu.TargetCamera MenuCameraType => menuCameraType;

    public Camera Camera => GetComponent<Camera>();

    private void OnEnable()
    {
        Singleton<MenuManager>.Instance.RegisterCamera(this);
    }

    private void OnDisable()
    {
        // The manager may already be gone when the scene unloads.
        var menuManager = Singleton<MenuManager>.Instance;
        if (menuManager != null)
        {
            menuManager.UnregisterCamera(this);
        }
    }
}
