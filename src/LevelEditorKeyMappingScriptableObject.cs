/*
 * Asset of editable default key bindings for the level editor: the block menu and erase tool,
 * adding, removing and duplicating frames, stepping forward and back, moving a frame in six
 * directions on the keypad, paging between timelines and moving the grid up or down. Nothing here
 * reads input; it only stores the bindings.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelEditorKeyMapping", menuName = "Scriptable Objects/LevelEditorKeyMapping")]
public class LevelEditorKeyMappingScriptableObject : ScriptableObject {
    //Menu
    public KeyCode BlockSelectionMenu = KeyCode.Space;
    public KeyCode LevelEditorEraseTool = KeyCode.X;

    //Frame Manipulation
    public KeyCode AddFrame = KeyCode.KeypadPlus;
    public KeyCode RemoveFrame = KeyCode.KeypadMinus;
    public KeyCode DuplicateFrame = KeyCode.Keypad5;

    //Frame Switching
    public KeyCode StepForward = KeyCode.H;
    public KeyCode StepBack = KeyCode.G;

    //Frame Manipulation
    public KeyCode MoveFrameForward = KeyCode.Keypad8;
    public KeyCode MoveFrameBack = KeyCode.Keypad2;
    public KeyCode MoveFrameLeft = KeyCode.Keypad4;
    public KeyCode MoveFrameRight = KeyCode.Keypad6;
    public KeyCode MoveFrameUp = KeyCode.Keypad9;
    public KeyCode MoveFrameDown = KeyCode.Keypad3;

    //Timeline switching
    public KeyCode NextTimeline = KeyCode.PageDown;
    public KeyCode PreviousTimeline = KeyCode.PageUp;

    public KeyCode MoveGridUp = KeyCode.N;
    public KeyCode MoveGridDown = KeyCode.B;
}
