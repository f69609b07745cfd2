// Replacement for the Rewired input library, written from the project's calls (plus a joystick stand-in for the device).

namespace Rewired
{
    public enum InputActionType
    {
        Axis,
        Button,
    }

    /// <summary>
    /// An action the host declares on the InputManager: its id (a RewiredActions constant), name and type.
    /// </summary>
    public class InputAction
    {
        public InputAction(int id, string name, InputActionType type)
        {
            this.id = id;
            this.name = name;
            this.type = type;
        }

        public int id { get; }
        public string name { get; }
        public InputActionType type { get; }
    }
}
