/*
 * Shows an action's input prompt as a sprite on an Image. The action is resolved by name in Awake,
 * and Init can resolve it again from a new name. The sprite comes from MenuManager and is
 * refreshed on enable, when Init changes the action, and whenever a controller connects. Static
 * helpers search a Rewired player's maps for an action. They return the first key, or element
 * name, whose descriptive name matches, and use the axis-half names for axes.
 */
using Rewired;
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Image is looked up with GetComponentInChildren, which also checks this object first, so the
/// required component guarantees a result.
/// </summary>
[RequireComponent(typeof(Image))]
public class RewiredUIElement : MonoBehaviour
{
    private Image imageElement;
    private InputAction action;

    /// <summary>
    /// Passed through to the sprite lookup; true by default.
    /// </summary>
    [SerializeField]
    private bool showKeyboardKeysOnly = true;

    /// <summary>
    /// This serialized id, and not the player passed to Init, picks the player for the sprite
    /// lookup.
    /// </summary>
    [SerializeField]
    private int playerId;
    [SerializeField]
    private string actionName;
    [SerializeField]
    private string descriptiveName;

    public bool ShowKeyboardKeysOnly { get { return showKeyboardKeysOnly; } }

    private void OnEnable()
    {
        // Refreshing here as well as on connect makes a re-enabled element pick up controller
        // changes made while it was disabled.
        ReInput.ControllerConnectedEvent += ReInput_ControllerConnectedEvent;
        UpdateUISprite();
    }

    private void OnDisable()
    {
        ReInput.ControllerConnectedEvent -= ReInput_ControllerConnectedEvent;
    }

    /// <summary>
    /// Unity runs Awake before the first OnEnable, so the action is already resolved when OnEnable
    /// first draws the sprite.
    /// </summary>
    private void Awake()
    {
        imageElement = GetComponentInChildren<Image>();
        // The action is resolved from the serialized name; Init resolves a later name again.
        action = ReInput.mapping.GetAction(actionName);
    }

    private void ReInput_ControllerConnectedEvent(ControllerStatusChangedEventArgs obj)
    {
        UpdateUISprite();
    }

    /// <summary>
    /// Only a non-empty name replaces the stored actionName; the action is resolved from it again
    /// and the sprite refreshed. The player and id arguments are not used here.
    /// </summary>
    public void Init(Player rePlayer, int actionId, string actionName = null)
    {
        // A null or empty name leaves both the action and the sprite as they were.
        if (!string.IsNullOrEmpty(actionName))
        {
            this.actionName = actionName;
            action = ReInput.mapping.GetAction(actionName);
            UpdateUISprite();
        }
    }

    /// <summary>
    /// The Odin Button attribute lets the sprite be refreshed from the inspector.
    /// </summary>
    [Button]
    private void UpdateUISprite()
    {
        // An unresolved action leaves whatever sprite the Image already has.
        if (action != null)
        {
            imageElement.sprite = Singleton<MenuManager>.Instance.GetSpriteByAction(playerId, action.id, descriptiveName, false, ShowKeyboardKeysOnly);
        }
    }

    /// <summary>
    /// Searches only keyboard button maps for actionId. Without a name, it returns the first map's
    /// key that isn't None. With a name, a map's key is returned when the name equals the action's
    /// descriptive name or, for an axis, the name of the half that map drives. If nothing matches,
    /// it returns KeyCode.None.
    /// </summary>
    public static KeyCode GetKeyCode(Player player, int actionId, string actionName = null)
    {
        IEnumerable<ActionElementMap> maps = player.controllers.maps.ButtonMapsWithAction(ControllerType.Keyboard, actionId, false);

        foreach (var item in maps)
        {
            InputAction action = ReInput.mapping.GetAction(item.actionId);
            if (action != null)
            {
                if (item.keyCode != KeyCode.None)
                {
                    string descriptiveName = action.descriptiveName;

                    // This full-name check comes before the half names, so "Move" matches a map
                    // for either half of the axis, and the first such map wins.
                    if (!string.IsNullOrEmpty(actionName) && actionName == action.descriptiveName)
                    {
                        return item.keyCode;
                    }

                    // For an axis "Move" with no positive descriptive name, a
                    // positive-contribution map is named "Move +".
                    if (action.type == InputActionType.Axis)
                    {
                        // Axis can have different descriptors for each half

                        descriptiveName = item.axisContribution == Pole.Positive
                            ? (!string.IsNullOrEmpty(action.positiveDescriptiveName)
                                ? action.positiveDescriptiveName
                                : action.descriptiveName + " +")
                            : (!string.IsNullOrEmpty(action.negativeDescriptiveName)
                                ? action.negativeDescriptiveName
                                : action.descriptiveName + " -");
                    }

                    if (!string.IsNullOrEmpty(actionName))
                    {
                        if (actionName == descriptiveName)
                        {
                            return item.keyCode;
                        }
                        // When a name is given, maps that don't match are skipped and never fall
                        // through to the unnamed return.
                        continue;
                    }

                    return item.keyCode;
                }
            }
        }

        return KeyCode.None;
    }

    /// <summary>
    /// Unlike GetKeyCode, this searches element maps of every controller type and returns the
    /// element's name, or "unassigned" when nothing matches.
    /// </summary>
    public static string GetElementIdentifierFromControllers(Player player, int actionId, string actionName = null)
    {
        IEnumerable<ActionElementMap> maps = player.controllers.maps.ElementMapsWithAction(actionId, false);
        foreach (var map in maps)
        {
            if (map.actionId == actionId)
            {
                InputAction action = ReInput.mapping.GetAction(map.actionId);

                // An axis map is returned only when a name is given and equals its half name, such
                // as "Move +". Without a name, axis actions always end in "unassigned".
                if (action.type == InputActionType.Axis)
                {
                    string descriptiveName = action.descriptiveName;

                    // Axis can have different descriptors for each half

                    descriptiveName = map.axisContribution == Pole.Positive
                        ? (!string.IsNullOrEmpty(action.positiveDescriptiveName)
                            ? action.positiveDescriptiveName
                            : action.descriptiveName + " +")
                        : (!string.IsNullOrEmpty(action.negativeDescriptiveName)
                            ? action.negativeDescriptiveName
                            : action.descriptiveName + " -");

                    if (!string.IsNullOrEmpty(actionName) && actionName == descriptiveName)
                    {
                        return map.elementIdentifierName;
                    }
                    continue;
                }

                // A non-axis action returns its first map whatever name was passed.
                return map.elementIdentifierName;
            }
        }
        return "unassigned";
    }

    /// <summary>
    /// Logs each keyboard binding of the action with its modifiers, for example "Jump is assigned
    /// to Space + Shift", and then every element name mapped to it.
    /// </summary>
    private void LogActions(Player player, int actionId, string actionName = null)
    {
        IEnumerable<ActionElementMap> maps = player.controllers.maps.ButtonMapsWithAction(ControllerType.Keyboard, actionId, false);

        foreach (var item in maps)
        {
            InputAction action = ReInput.mapping.GetAction(item.actionId);
            if (action != null)
            {
                if (item.keyCode != KeyCode.None)
                {
                    string descriptiveName = action.descriptiveName;
                    string keyName = item.keyCode.ToString();

                    if (item.modifierKey1 != ModifierKey.None)
                        keyName += " + " + item.modifierKey1.ToString();
                    if (item.modifierKey2 != ModifierKey.None)
                        keyName += " + " + item.modifierKey2.ToString();
                    if (item.modifierKey3 != ModifierKey.None)
                        keyName += " + " + item.modifierKey3.ToString();

                    if (action.type == InputActionType.Axis)
                    {
                        // Axis can have different descriptors for each half

                        descriptiveName = item.axisContribution == Pole.Positive
                            ? (!string.IsNullOrEmpty(action.positiveDescriptiveName)
                                ? action.positiveDescriptiveName
                                : action.descriptiveName + " +")
                            : (!string.IsNullOrEmpty(action.negativeDescriptiveName)
                                ? action.negativeDescriptiveName
                                : action.descriptiveName + " -");
                    }
                    Debug.Log(descriptiveName + " is assigned to " + keyName);
                }
            }
        }

        IEnumerable<ActionElementMap> elementMaps = player.controllers.maps.ElementMapsWithAction(actionId, false);
        foreach (var item in elementMaps)
        {
            Debug.Log(item.elementIdentifierName);
        }
    }
}
