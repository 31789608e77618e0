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
                    elementMaps.Add(new ActionElementMap(this, actionId, Pole.Positive, false, (int)Enum.Parse<KeyCode>(key)));
                foreach (var key in binding.negative)
                    elementMaps.Add(new ActionElementMap(this, actionId, Pole.Negative, false, (int)Enum.Parse<KeyCode>(key)));
                if (binding.axis.HasValue)
                    elementMaps.Add(new ActionElementMap(this, actionId, Pole.Positive, true, binding.axis.Value));
                if (binding.button.HasValue)
                    elementMaps.Add(new ActionElementMap(this, actionId, Pole.Positive, false, binding.button.Value));
            }
        }

        public Controller controller { get; }
        internal int categoryId { get; }
        internal int layoutId { get; }
        internal bool enabled { get; set; }
        internal List<ActionElementMap> elementMaps { get; } = new List<ActionElementMap>();
    }
}
