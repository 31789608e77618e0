// Stand-in for Rewired.ControllerMap
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>A player's bindings for one controller in one map category and layout.</summary>
    public class ControllerMap
    {
        internal ControllerMap(Controller controller, UserData.MapData data, bool enabled)
        {
            this.controller = controller;
            categoryId = data.category;
            layoutId = data.layout;
            this.enabled = enabled;
            foreach (var binding in data.bindings)
            {
                var actionId = ReInput.mapping.GetAction(binding.action).id;
                foreach (var key in binding.positive)
                    elementMaps.Add(new ActionElementMap(this, actionId, Pole.Positive, false, Button(key)));
                foreach (var key in binding.negative)
                    elementMaps.Add(new ActionElementMap(this, actionId, Pole.Negative, false, Button(key)));
                if (binding.axis.HasValue)
                    elementMaps.Add(new ActionElementMap(this, actionId, Pole.Positive, true, binding.axis.Value));
                if (binding.button.HasValue)
                    elementMaps.Add(new ActionElementMap(this, actionId, Pole.Positive, false, binding.button.Value));
            }
        }

        /// <summary>A keyboard button is its KeyCode; another controller's is found by its name.</summary>
        private int Button(string name)
        {
            return controller is Keyboard ? (int)Enum.Parse<KeyCode>(name) : Array.IndexOf(controller.buttonNames, name);
        }

        public Controller controller { get; }
        /// <summary>
        /// These are internal here, while Rewired exposes categoryId, layoutId and enabled to game
        /// code.
        /// </summary>
        internal int categoryId { get; }
        internal int layoutId { get; }
        internal bool enabled { get; set; }
        internal List<ActionElementMap> elementMaps { get; } = new List<ActionElementMap>();
    }
}
