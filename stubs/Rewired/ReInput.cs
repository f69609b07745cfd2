// Replacement for the Rewired input library, written from the project's calls (plus a joystick stand-in for the device).

using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// The input system's static state, set up by the InputManager's Awake and cleared by its
    /// OnDestroy. While set up it samples the joysticks at the start of each frame and then calls
    /// the players' input event delegates.
    /// </summary>
    public static class ReInput
    {
        private static readonly List<InputAction> _actions = new List<InputAction>();
        private static readonly List<Player> _players = new List<Player>();
        private static readonly List<Joystick> _joysticks = new List<Joystick>();
        private static InputManager _manager;

        public static bool isReady => _manager != null;
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static MappingHelper mapping { get; } = new MappingHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();

        internal static void Initialize(InputManager manager, IEnumerable<InputAction> actions, IEnumerable<string> playerNames, IEnumerable<Joystick> joysticks)
        {
            Clear();
            _manager = manager;
            _actions.AddRange(actions);
            foreach (var name in playerNames)
                _players.Add(new Player(_players.Count, name, _actions));
            foreach (var joystick in joysticks)
            {
                joystick.id = _joysticks.Count;
                _joysticks.Add(joystick);
            }
            Engine.FrameStarted += OnFrameStarted;
        }

        internal static void Clear(InputManager manager)
        {
            if (_manager == manager)
                Clear();
        }

        private static void Clear()
        {
            Engine.FrameStarted -= OnFrameStarted;
            _manager = null;
            _actions.Clear();
            _players.Clear();
            _joysticks.Clear();
        }

        private static void OnFrameStarted()
        {
            var players = new List<Player>(_players);
            foreach (var player in players)
                player.Sample(Time.time);
            foreach (var player in players)
                player.Dispatch();
        }

        public class PlayerHelper
        {
            internal PlayerHelper()
            {
            }

            public int allPlayerCount => _players.Count;
            public IList<Player> AllPlayers => _players.AsReadOnly();

            public Player GetPlayer(int playerId)
            {
                return _players.Find(p => p.id == playerId);
            }

            public Player GetPlayer(string playerName)
            {
                return _players.Find(p => p.name == playerName);
            }
        }

        public class MappingHelper
        {
            internal MappingHelper()
            {
            }

            public IList<InputAction> Actions => _actions.AsReadOnly();
        }

        public class ControllerHelper
        {
            internal ControllerHelper()
            {
            }

            public IList<Joystick> Joysticks => _joysticks.AsReadOnly();

            /// <summary>
            /// True when any player has the joystick.
            /// </summary>
            public bool IsJoystickAssigned(Joystick joystick)
            {
                return _players.Exists(p => p.controllers.Has(joystick));
            }
        }
    }
}
