// Replacement for the Rewired input library, written from the project's calls (plus a joystick stand-in for the device).

using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// The component that starts the input system. The host fills the lists before activating its
    /// GameObject: the actions, the player names (ids 0, 1, ... in list order) and the joysticks
    /// (unassigned until a player's controllers.AddController). Awake sets ReInput up from them;
    /// OnDestroy clears it.
    /// </summary>
    public class InputManager : MonoBehaviour
    {
        public List<InputAction> actions = new List<InputAction>();
        public List<string> players = new List<string>();
        public List<Joystick> joysticks = new List<Joystick>();

        private void Awake()
        {
            ReInput.Initialize(this, actions, players, joysticks);
        }

        private void OnDestroy()
        {
            ReInput.Clear(this);
        }
    }
}
