/*
 * Turns a single touch or a mouse drag into one of four discrete directions, mimicking a
 * directional pad. Update follows the first touch and, on desktop devices, the left mouse button:
 * a press records the start point, and each move measures the drag from it, rotates it by -30
 * degrees and, past a threshold in inches, picks the dominant axis. The chosen direction lives in
 * lastInputDirection on the XZ plane, and the button queries compare against it while reading the
 * current touch or mouse phase.
 */
using UnityEngine;

public class PlayerTouchInput : MonoBehaviour, IPlayerInput {
    private Vector2 initialTouchPosition = Vector2.zero;
    private Vector2 touchDirection = Vector2.zero;
    private Vector3 lastInputDirection = Vector3.zero;
    private Touch currentTouch;

    /// <summary>
    /// Minimum drag length in inches before a direction is chosen.
    /// </summary>
    [SerializeField] private float touchInputDeltaThreshold = 0.1f;
    /// <summary>
    /// When true, a short drag below the threshold keeps the previous direction instead of clearing
    /// it.
    /// </summary>
    [SerializeField] private bool keepPrevDirectionOnTap = true;

    public int PlayerId { get; set; }

    private void Update() {
        if(Input.touchCount > 0) {
            currentTouch = Input.GetTouch(0);
            if(currentTouch.phase == TouchPhase.Began) {
                TouchStart(currentTouch.position);
            } else if(currentTouch.phase == TouchPhase.Moved) {
                TouchMove(currentTouch.position);
            } else if(currentTouch.phase == TouchPhase.Ended) {
                TouchEnd(currentTouch.position);
            }
        }
        // On desktop the mouse is read as well, and a touch and a mouse event in the same frame
        // both feed the same state.
        if (SystemInfo.deviceType == DeviceType.Desktop) {
            if (Input.GetMouseButtonDown(0)) {
                TouchStart(Input.mousePosition);
            } else if (Input.GetMouseButton(0)) {
                TouchMove(Input.mousePosition);
            } else if (Input.GetMouseButtonUp(0)) {
                TouchEnd(Input.mousePosition);
            }
        }
    }

    private void TouchStart(Vector2 position) {
        initialTouchPosition = position;
    }

    private void TouchMove(Vector2 position) {
        // The drag is measured from the press point, not from the previous frame.
        touchDirection = (position - initialTouchPosition);
        // Rotating by -30 degrees shifts which drag angles map to each direction.
        touchDirection =  Quaternion.Euler(0, 0, -30) * touchDirection;

        // Dividing pixels by Screen.dpi gives inches. Example: a 200-pixel drag right on a 400 dpi
        // screen is 0.5 inch; rotated it becomes about (173, -100), x dominates, so the direction
        // is right.
        if (touchDirection.magnitude / Screen.dpi > touchInputDeltaThreshold) {
            if (Mathf.Abs(touchDirection.x) > Mathf.Abs(touchDirection.y)) {
                lastInputDirection = touchDirection.x > 0 ? Vector3.right : Vector3.left;
            } else {
                // Vertical screen drags map to forward and back, so the direction lives on the XZ
                // plane.
                lastInputDirection = touchDirection.y > 0 ? Vector3.forward : Vector3.back;
            }
        } else if (!keepPrevDirectionOnTap) {
            lastInputDirection = Vector3.zero;
        }
    }

    private void TouchEnd(Vector2 position) {
        //not required
    }

    /// <summary>
    /// Passing Vector3.zero matches any stored direction, which lets the Any checks report a touch
    /// even before a swipe passes the threshold.
    /// </summary>
    private bool GetButton(Vector3 direction) {
        if (Input.touchCount > 0) {
            return (lastInputDirection == direction || direction == Vector3.zero) && (
                Input.touches[0].phase == TouchPhase.Moved || Input.touches[0].phase == TouchPhase.Stationary);
        }
        // The mouse is only consulted when there are no touches.
        return (lastInputDirection == direction || direction == Vector3.zero) && Input.GetMouseButton(0);
    }

    private bool GetButtonDown(Vector3 direction) {
        if (Input.touchCount > 0) {
            return (lastInputDirection == direction || direction == Vector3.zero) && Input.touches[0].phase == TouchPhase.Began;
        }
        return (lastInputDirection == direction || direction == Vector3.zero) && Input.GetMouseButtonDown(0);
    }

    private bool GetButtonUp(Vector3 direction) {
        if (Input.touchCount > 0) {
            return (lastInputDirection == direction || direction == Vector3.zero) && Input.touches[0].phase == TouchPhase.Ended;
        }
        return (lastInputDirection == direction || direction == Vector3.zero) && Input.GetMouseButtonUp(0);
    }


    public bool GetDownButton() {
        return GetButton(Vector3.back);
    }

    public bool GetDownButtonDown() {
        return GetButtonUp(Vector3.back);
    }

    public bool GetDownButtonUp() {
        return GetButtonUp(Vector3.back);
    }

    public bool GetLeftButton() {
        return GetButton(Vector3.left);
    }

    public bool GetLeftButtonDown() {
        return GetButtonUp(Vector3.left);
    }

    public bool GetLeftButtonUp() {
        return GetButtonUp(Vector3.left);
    }

    public bool GetRightButton() {
        return GetButton(Vector3.right);
    }

    public bool GetRightButtonDown() {
        return GetButtonUp(Vector3.right);
    }

    public bool GetRightButtonUp() {
        return GetButtonUp(Vector3.right);
    }

    public bool GetUpButton() {
        return GetButton(Vector3.forward);
    }

    public bool GetUpButtonDown() {
        return GetButtonUp(Vector3.forward);
    }

    public bool GetUpButtonUp() {
        return GetButtonUp(Vector3.forward);
    }

    public bool GetAnyDirectionButton() {
        return GetLeftButton() || GetRightButton() || GetDownButton() || GetUpButton() || GetButton(Vector3.zero);
    }

    public bool GetAnyDirectionButtonDown() {
        return GetLeftButtonDown() || GetRightButtonDown() || GetDownButtonDown() || GetUpButtonDown() || GetButtonDown(Vector3.zero);
    }

    public bool GetAnyDirectionButtonUp() {
        return GetLeftButtonUp() || GetRightButtonUp() || GetDownButtonUp() || GetUpButtonUp() || GetButtonUp(Vector3.zero);
    }

    /// <summary>
    /// Maps the stored XZ direction back to 2D, so forward becomes (0, 1) and left (-1, 0).
    /// </summary>
    public Vector2 GetInputDirection() {
        return new Vector2(lastInputDirection.x, lastInputDirection.z);
    }
}
