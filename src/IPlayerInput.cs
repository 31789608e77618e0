/*
 * Describes one player's input source: a settable player id, a direction vector, and pressed, held
 * and released queries for each of four directions and for any direction.
 */
using UnityEngine;

public interface IPlayerInput
{
    int PlayerId { get; set; }

    Vector2 GetInputDirection();

    bool GetLeftButtonDown();
    bool GetRightButtonDown();
    bool GetUpButtonDown();
    bool GetDownButtonDown();

    bool GetLeftButton();
    bool GetRightButton();
    bool GetUpButton();
    bool GetDownButton();

    bool GetLeftButtonUp();
    bool GetRightButtonUp();
    bool GetUpButtonUp();
    bool GetDownButtonUp();

    bool GetAnyDirectionButton();
    bool GetAnyDirectionButtonDown();
    bool GetAnyDirectionButtonUp();
}
