/*
 * Ties a Rewired hardware joystick map to a list of button icons, so that a sprite can be looked
 * up by element identifier id.
 */
using UnityEngine;
using Rewired;
using Rewired.Data.Mapping;

[CreateAssetMenu]
public class ControllerButtonIconMap : ScriptableObject {
    [SerializeField]
    private HardwareJoystickMap joystickMap;
    [SerializeField]
    private ControllerButtonIconElement[] controllerButtonElements;

    public HardwareJoystickMap JoystickMap {
        get {
            return joystickMap;
        }
    }

    public ControllerButtonIconMap() {
        controllerButtonElements = new ControllerButtonIconElement[0];
    }

    public Sprite GetSpriteByElementId(int elementId) {
        // This is a linear search in which the first element with a matching id wins. Null is
        // returned when nothing matches or the array is empty.
        foreach (ControllerButtonIconElement element in controllerButtonElements) {
            if (element.elementIdentifierId == elementId)
                return element.icon;
        }
        return null;
    }

    [System.Serializable]
    public class ControllerButtonIconElement {
        public Sprite icon;
        public int elementIdentifierId;
    }
}
