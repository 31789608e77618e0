// Stand-in for Rewired's input configuration data (the editor's data asset), read from Assets/Rewired/UserData.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Rewired
{
    internal sealed class UserData
    {
        public List<ActionData> actions { get; set; } = new List<ActionData>();
        public List<InputBehaviorData> inputBehaviors { get; set; } = new List<InputBehaviorData>();
        public List<CustomControllerData> customControllers { get; set; } = new List<CustomControllerData>();
        public List<MapData> keyboardMaps { get; set; } = new List<MapData>();
        public List<MapData> customControllerMaps { get; set; } = new List<MapData>();
        public List<MapData> joystickMaps { get; set; } = new List<MapData>();
        public List<PlayerData> players { get; set; } = new List<PlayerData>();

        /// <summary>
        /// Reads the whole configuration from a JSON file, unlike Rewired, which takes it from the
        /// Input Manager's serialized data asset. A missing file throws from File.ReadAllText, and
        /// invalid JSON throws from JsonSerializer.
        /// </summary>
        internal static UserData Load()
        {
            // dataPath is the Assets folder, the parent of StreamingAssets.
            var path = Path.Combine(Path.GetDirectoryName(Application.streamingAssetsPath), "Rewired", "UserData.json");
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            return JsonSerializer.Deserialize<UserData>(File.ReadAllText(path), options);
        }

        internal sealed class ActionData
        {
            public int id { get; set; }
            public string name { get; set; }
            public string descriptiveName { get; set; }
            public string positiveDescriptiveName { get; set; }
            public string negativeDescriptiveName { get; set; }
            public int category { get; set; }
            public string type { get; set; }
            public int behavior { get; set; }
        }

        internal sealed class InputBehaviorData
        {
            public int id { get; set; }
            public string name { get; set; }
            public float buttonDeadZone { get; set; }
            public float buttonRepeatDelay { get; set; }
            public float buttonRepeatRate { get; set; }
            public float buttonShortPressTime { get; set; }
            public float buttonLongPressTime { get; set; }
            public float joystickAxisSensitivity { get; set; }
        }

        internal sealed class CustomControllerData
        {
            public int id { get; set; }
            public string name { get; set; }
            public List<string> axes { get; set; } = new List<string>();
            public List<string> buttons { get; set; } = new List<string>();
        }

        internal sealed class MapData
        {
            public int controller { get; set; }
            public int category { get; set; }
            public int layout { get; set; }
            public List<BindingData> bindings { get; set; } = new List<BindingData>();
        }

        /// <summary>Keyboard: KeyCode names per pole. Joystick: button names per pole. Custom controller: an axis or a button index.</summary>
        internal sealed class BindingData
        {
            public string action { get; set; }
            public List<string> positive { get; set; } = new List<string>();
            public List<string> negative { get; set; } = new List<string>();
            public int? axis { get; set; }
            public int? button { get; set; }
        }

        internal sealed class PlayerData
        {
            public int id { get; set; }
            public string name { get; set; }
            public bool keyboard { get; set; }
            public List<MapRef> keyboardMaps { get; set; } = new List<MapRef>();
            public List<MapRef> customControllerMaps { get; set; } = new List<MapRef>();
            public List<MapRef> joystickMaps { get; set; } = new List<MapRef>();
            public List<StartController> customControllers { get; set; } = new List<StartController>();
        }

        internal sealed class MapRef
        {
            public int category { get; set; }
            public int layout { get; set; }
            public bool enabled { get; set; }
        }

        internal sealed class StartController
        {
            public int controller { get; set; }
            public string tag { get; set; }
        }
    }
}
