// Stand-in for Rewired.ActionElementMap
using UnityEngine;

namespace Rewired
{
    /// <summary>Binds one controller element (an axis or a button) to an action, contributing to one pole.</summary>
    public class ActionElementMap
    {
        internal ActionElementMap(ControllerMap controllerMap, int actionId, Pole axisContribution, bool isAxis, int elementIndex)
        {
            var controller = controllerMap.controller;
            this.controllerMap = controllerMap;
            this.actionId = actionId;
            this.axisContribution = axisContribution;
            this.isAxis = isAxis;
            this.elementIndex = elementIndex;
            elementIdentifierId = controller.ElementIdentifierId(isAxis, elementIndex);
            elementIdentifierName = controller.ElementName(isAxis, elementIndex);
            keyCode = controller is Keyboard ? (KeyCode)elementIndex : KeyCode.None;
        }

        internal bool isAxis { get; }
        internal int elementIndex { get; }

        /// <summary>A button bound to one pole of an axis action is named after that pole when the action names it.</summary>
        public string actionDescriptiveName
        {
            get
            {
                var action = ReInput.mapping.GetAction(actionId);
                if (action == null)
                    return null;
                if (action.type == InputActionType.Axis && !isAxis)
                {
                    var poleName = axisContribution == Pole.Positive ? action.positiveDescriptiveName : action.negativeDescriptiveName;
                    if (!string.IsNullOrEmpty(poleName))
                        return poleName;
                }
                return action.descriptiveName;
            }
        }

        public int actionId { get; }
        public Pole axisContribution { get; }
        public ControllerMap controllerMap { get; }
        public int elementIdentifierId { get; }
        public string elementIdentifierName { get; }
        public KeyCode keyCode { get; }
        public ModifierKey modifierKey1 { get; }
        public ModifierKey modifierKey2 { get; }
        public ModifierKey modifierKey3 { get; }

        /// <summary>This element's signed contribution to its action this frame.</summary>
        internal float Value()
        {
            var controller = controllerMap.controller;
            if (isAxis)
                return controller.axes[elementIndex];
            if (!controller.buttons[elementIndex])
                return 0f;
            return axisContribution == Pole.Positive ? 1f : -1f;
        }
    }
}
