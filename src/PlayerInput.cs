/*
 * Reads directional input from two named Unity input axes and presents it as a direction vector
 * and as four direction buttons with held, pressed and released states. Held and pressed checks
 * read the raw axis sign this frame; released checks use the direction saved in LateUpdate,
 * because the axis already reads zero on the release frame.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour, IPlayerInput {
    public string horizontalAxis = "Horizontal";
    public string verticalAxis = "Vertical";

    public int PlayerId { get; set; }

    /// <summary>
    /// Last frame's direction, for the Up checks: on the release frame the raw axis already reads
    /// zero.
    /// </summary>
    private Vector2 lastDirection;

    /// <summary>
    /// LateUpdate runs after every Update, so this frame's Up checks still see the previous frame's
    /// direction.
    /// </summary>
    void LateUpdate() {
        lastDirection = GetInputDirection();
    }

    public Vector2 GetInputDirection() {
        // Raw axes are combined without normalising, so right plus up gives (1, 1).
        return Vector2.right * Input.GetAxisRaw(horizontalAxis) + Vector2.up * Input.GetAxisRaw(verticalAxis);
    }

    public bool GetDownButton() {
        return Input.GetAxisRaw(verticalAxis) < 0;
    }

    public bool GetDownButtonDown() {
        // A press counts only when the button went down this frame and the axis reads in this
        // direction.
        return Input.GetAxisRaw(verticalAxis) < 0 && Input.GetButtonDown(verticalAxis);
    }

    public bool GetDownButtonUp() {
        // Releases count when the axis read negative on the frame before.
        return lastDirection.y < 0 && Input.GetButtonUp(verticalAxis);
    }

    public bool GetLeftButton() {
        return Input.GetAxisRaw(horizontalAxis) < 0;
    }

    public bool GetLeftButtonDown() {
        return Input.GetAxisRaw(horizontalAxis) < 0 && Input.GetButtonDown(horizontalAxis);
    }

    public bool GetLeftButtonUp() {
        return lastDirection.x < 0 && Input.GetButtonUp(horizontalAxis);
    }

    public bool GetRightButton() {
        return Input.GetAxisRaw(horizontalAxis) > 0;
    }

    public bool GetRightButtonDown() {
        return Input.GetAxisRaw(horizontalAxis) > 0 && Input.GetButtonDown(horizontalAxis);
    }

    public bool GetRightButtonUp() {
        return lastDirection.x > 0 && Input.GetButtonUp(horizontalAxis);
    }

    public bool GetUpButton() {
        return Input.GetAxisRaw(verticalAxis) > 0;
    }

    public bool GetUpButtonDown() {
        return Input.GetAxisRaw(verticalAxis) > 0  && Input.GetButtonDown(verticalAxis);
    }

    public bool GetUpButtonUp() {
        return lastDirection.y > 0  && Input.GetButtonUp(verticalAxis);
    }

    public bool GetAnyDirectionButton() {
        return GetLeftButton() || GetRightButton() || GetDownButton() || GetUpButton();
    }

    public bool GetAnyDirectionButtonDown() {
        return GetLeftButtonDown() || GetRightButtonDown() || GetDownButtonDown() || GetUpButtonDown();
    }

    /// <summary>
    /// True when any one of the four directions was released this frame.
    /// </summary>
    public bool GetAnyDirectionButtonUp() {
        return GetLeftButtonUp() || GetRightButtonUp() || GetDownButtonUp() || GetUpButtonUp();
    }
}
