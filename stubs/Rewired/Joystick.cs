// Replacement for the Rewired input library, written from the project's calls (plus a joystick stand-in for the device).

using System;
using System.Collections.Generic;

namespace Rewired
{
    /// <summary>
    /// Stand-in for the device. Its elements map 1:1 to action ids: the host or a test sets the axis
    /// and the button of an action id, and the players it is assigned to read them at the start of
    /// each frame. Axis values are clamped to [-1, 1].
    /// </summary>
    public class Joystick
    {
        private readonly Dictionary<int, float> _axes = new Dictionary<int, float>();
        private readonly Dictionary<int, bool> _buttons = new Dictionary<int, bool>();

        public Joystick(string name)
        {
            this.name = name;
        }

        public string name { get; }

        /// <summary>
        /// Its index in ReInput.controllers.Joysticks, set when the InputManager wakes (-1 before).
        /// </summary>
        public int id { get; internal set; } = -1;

        public void SetAxis(int actionId, float value)
        {
            _axes[actionId] = Math.Clamp(value, -1f, 1f);
        }

        public void SetButton(int actionId, bool pressed)
        {
            _buttons[actionId] = pressed;
        }

        public float GetAxis(int actionId)
        {
            return _axes.TryGetValue(actionId, out float value) ? value : 0f;
        }

        public bool GetButton(int actionId)
        {
            return _buttons.TryGetValue(actionId, out bool pressed) && pressed;
        }
    }
}
