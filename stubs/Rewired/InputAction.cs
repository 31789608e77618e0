// Stand-in for Rewired.InputAction
using System;

namespace Rewired
{
    public class InputAction
    {
        internal InputAction(UserData.ActionData data)
        {
            id = data.id;
            name = data.name;
            descriptiveName = data.descriptiveName;
            positiveDescriptiveName = data.positiveDescriptiveName;
            negativeDescriptiveName = data.negativeDescriptiveName;
            type = Enum.Parse<InputActionType>(data.type);
        }

        public string descriptiveName { get; }
        public int id { get; }
        public string name { get; }
        public string negativeDescriptiveName { get; }
        public string positiveDescriptiveName { get; }
        public InputActionType type { get; }
    }
}
