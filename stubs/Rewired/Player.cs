// Replacement for the Rewired input library, written from the project's calls (plus a joystick stand-in for the device).

using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// A player's values come from the joysticks assigned to it, sampled once at the start of each
    /// frame; while its maps are disabled every button reads false and every axis 0. Button times are
    /// game time (Time.time) at the start of the frame.
    /// </summary>
    public class Player
    {
        private readonly List<InputAction> _actions;
        private readonly Dictionary<int, ActionState> _states = new Dictionary<int, ActionState>();
        private readonly List<EventDelegate> _delegates = new List<EventDelegate>();
        private float _time;
        private float _previousTime;

        internal Player(int id, string name, List<InputAction> actions)
        {
            this.id = id;
            this.name = name;
            _actions = actions;
            foreach (var action in actions)
                _states[action.id] = new ActionState();
            controllers = new ControllerHelper();
        }

        public int id { get; }
        public string name { get; }
        public ControllerHelper controllers { get; }

        private bool Enabled => controllers.maps.enabled;

        public bool GetButton(int actionId)
        {
            return Enabled && TryGetState(actionId, out var state) && state.button;
        }

        public bool GetAnyButton()
        {
            if (!Enabled)
                return false;
            foreach (var state in _states.Values)
            {
                if (state.button)
                    return true;
            }
            return false;
        }

        public bool GetButtonDown(int actionId)
        {
            return Enabled && TryGetState(actionId, out var state) && state.button && !state.previousButton;
        }

        public bool GetButtonUp(int actionId)
        {
            return Enabled && TryGetState(actionId, out var state) && !state.button && state.previousButton;
        }

        /// <summary>
        /// Seconds the button has been held, 0 while it is up.
        /// </summary>
        public double GetButtonTimePressed(int actionId)
        {
            if (!GetButton(actionId))
                return 0d;
            return _time - _states[actionId].pressTime;
        }

        /// <summary>
        /// True while the button has been held at least time seconds.
        /// </summary>
        public bool GetButtonTimedPress(int actionId, float time)
        {
            return GetButton(actionId) && _time - _states[actionId].pressTime >= time;
        }

        /// <summary>
        /// True on the frame the hold reaches time seconds.
        /// </summary>
        public bool GetButtonTimedPressDown(int actionId, float time)
        {
            if (!GetButtonTimedPress(actionId, time))
                return false;
            var state = _states[actionId];
            bool reachedBefore = state.previousButton && _previousTime - state.pressTime >= time;
            return !reachedBefore;
        }

        /// <summary>
        /// True on the frame of release when the button was held at least time and at most maxTime seconds.
        /// </summary>
        public bool GetButtonTimedPressUp(int actionId, float time, float maxTime)
        {
            if (!GetButtonUp(actionId))
                return false;
            float held = _states[actionId].heldTime;
            return held >= time && held <= maxTime;
        }

        public float GetAxis(int actionId)
        {
            return Enabled && TryGetState(actionId, out var state) ? state.axis : 0f;
        }

        /// <summary>
        /// The callback is called once a frame, after the frame's values are sampled, when the
        /// event happens to the action.
        /// </summary>
        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, int actionId)
        {
            _delegates.Add(new EventDelegate(callback, eventType, actionId));
        }

        /// <summary>
        /// Removes the first delegate matching callback, event and action; the others stay.
        /// </summary>
        public void RemoveInputEventDelegate(Action<InputActionEventData> callback, InputActionEventType eventType, int actionId)
        {
            int index = _delegates.FindIndex(d => d.callback == callback && d.eventType == eventType && d.actionId == actionId);
            if (index >= 0)
                _delegates.RemoveAt(index);
        }

        private bool TryGetState(int actionId, out ActionState state)
        {
            return _states.TryGetValue(actionId, out state);
        }

        internal void Sample(float time)
        {
            _previousTime = _time;
            _time = time;
            foreach (var action in _actions)
            {
                var state = _states[action.id];
                bool pressed = false;
                float axis = 0f;
                if (Enabled)
                {
                    foreach (var joystick in controllers.Joysticks)
                    {
                        pressed |= joystick.GetButton(action.id);
                        float value = joystick.GetAxis(action.id);
                        if (Math.Abs(value) > Math.Abs(axis))
                            axis = value;
                    }
                }

                state.previousButton = state.button;
                state.button = pressed;
                state.axis = axis;
                if (pressed && !state.previousButton)
                    state.pressTime = time;
                if (!pressed && state.previousButton)
                    state.heldTime = time - state.pressTime;
            }
        }

        internal void Dispatch()
        {
            // A snapshot, so a delegate may add or remove delegates; one removed meanwhile is skipped.
            var snapshot = new List<EventDelegate>(_delegates);
            foreach (var eventDelegate in snapshot)
            {
                if (!_delegates.Contains(eventDelegate))
                    continue;
                var action = _actions.Find(a => a.id == eventDelegate.actionId);
                if (action == null || !Happened(eventDelegate))
                    continue;
                var data = new InputActionEventData(id, action, eventDelegate.eventType, GetButton(action.id), GetAxis(action.id));
                try
                {
                    eventDelegate.callback(data);
                }
                catch (Exception exception)
                {
                    Debug.LogError(exception.ToString());
                }
            }
        }

        private bool Happened(EventDelegate eventDelegate)
        {
            switch (eventDelegate.eventType)
            {
                case InputActionEventType.ButtonJustPressed:
                    return GetButtonDown(eventDelegate.actionId);
                case InputActionEventType.ButtonJustReleased:
                    return GetButtonUp(eventDelegate.actionId);
                default:
                    return true;
            }
        }

        private class ActionState
        {
            public bool button;
            public bool previousButton;
            public float axis;
            public float pressTime;
            public float heldTime;
        }

        private class EventDelegate
        {
            public readonly Action<InputActionEventData> callback;
            public readonly InputActionEventType eventType;
            public readonly int actionId;

            public EventDelegate(Action<InputActionEventData> callback, InputActionEventType eventType, int actionId)
            {
                this.callback = callback;
                this.eventType = eventType;
                this.actionId = actionId;
            }
        }

        public class ControllerHelper
        {
            private readonly List<Joystick> _joysticks = new List<Joystick>();

            internal ControllerHelper()
            {
                maps = new MapHelper();
            }

            public MapHelper maps { get; }

            /// <summary>
            /// The joysticks assigned to the player.
            /// </summary>
            public IList<Joystick> Joysticks => _joysticks.AsReadOnly();

            public void AddController(Joystick joystick, bool removeFromOtherPlayers)
            {
                if (removeFromOtherPlayers)
                {
                    foreach (var player in ReInput.players.AllPlayers)
                    {
                        if (player.controllers != this)
                            player.controllers._joysticks.Remove(joystick);
                    }
                }
                if (!_joysticks.Contains(joystick))
                    _joysticks.Add(joystick);
            }

            internal bool Has(Joystick joystick)
            {
                return _joysticks.Contains(joystick);
            }

            public class MapHelper
            {
                internal bool enabled = true;

                public void SetAllMapsEnabled(bool state)
                {
                    enabled = state;
                }
            }
        }
    }
}
