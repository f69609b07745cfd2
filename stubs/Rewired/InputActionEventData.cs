// Replacement for the Rewired input library, written from the project's calls (plus a joystick stand-in for the device).

namespace Rewired
{
    public enum UpdateLoopType
    {
        Update,
    }

    public enum InputActionEventType
    {
        /// <summary>The frame the button goes down.</summary>
        ButtonJustPressed,
        /// <summary>The frame the button goes up.</summary>
        ButtonJustReleased,
        /// <summary>Every frame, whether the axis is active or neutral.</summary>
        AxisActiveOrNeutral,
    }

    /// <summary>
    /// What an input event delegate receives: the action, the event and the player's values for the
    /// action in the frame of the event.
    /// </summary>
    public struct InputActionEventData
    {
        private readonly bool _button;
        private readonly float _axis;

        internal InputActionEventData(int playerId, InputAction action, InputActionEventType eventType, bool button, float axis)
        {
            this.playerId = playerId;
            actionId = action.id;
            actionName = action.name;
            this.eventType = eventType;
            _button = button;
            _axis = axis;
        }

        public int playerId { get; }
        public int actionId { get; }
        public string actionName { get; }
        public InputActionEventType eventType { get; }

        public bool GetButton()
        {
            return _button;
        }

        public float GetAxis()
        {
            return _axis;
        }
    }
}
