using UnityEngine;

/// <summary>
/// Marks the camera whose picture is shown both on screen and on the in-game monitor that menus with
/// renderInScreen use; the stand-in renderer draws nothing, so it holds no state of its own.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraRenderToTextureAndScreen : MonoBehaviour
{
}
