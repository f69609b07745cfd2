/*
 * Exposes one Rewired player as the game's input service. GlobalInitialization picks the player
 * whose name matches the injected _inputPlayerName and disables the maps of every other player. It
 * caches the axis and button actions and a name-to-id table, creates an InputEventSystem over the
 * chosen player, and gives that player every joystick not yet assigned. Polling methods then
 * forward straight to the player, and subscribe and unsubscribe calls go to the InputEventSystem,
 * so none of them work before GlobalInitialization has set player and inputEventSystem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Services.InputService
{
    public class RewireInputSystem : MonoBehaviour, IInputService
    {
        private List<InputAction> axis = new List<InputAction>();
        private List<InputAction> buttons = new List<InputAction>();
        private Dictionary<string, int> nameToId = new Dictionary<string, int>();
        private Player player;
        private InputEventSystem inputEventSystem;

        /// <summary>
        /// Filled by VContainer property injection; GetPlayer compares it with each Rewired
        /// player's name by ordinal string equality.
        /// </summary>
        [Inject]
        private string _inputPlayerName { get; set; }

        public string ServiceName { get => GetType().ToString(); }
        public bool IsServiceReady { get; private set; }

        // Invoked when a service is ready
        public event ServiceReady OnServiceReady;

        // Invoked when a service fails in some way and it cannot be completed
        public event ServiceInitializationFailed OnServiceFailed;

        public void GlobalInitialization()
        {
            // The player must be resolved first, because both the InputEventSystem and
            // AddJoysticks use it.
            GetPlayer();
            axis = GetActionsByType(InputActionType.Axis);
            buttons = GetActionsByType(InputActionType.Button);
            CreateDictionary();
            inputEventSystem = new InputEventSystem(player);
            AddJoysticks();
          
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// Scans every Rewired player: a name match becomes the active player, and all maps of
        /// non-matching players are switched off so they stop producing input. If two players share
        /// the name, the later one wins. If none matches, player stays null and every later call
        /// that uses it throws a NullReferenceException.
        /// </summary>
        private void GetPlayer()
        {
            for (int i = 0; i < ReInput.players.allPlayerCount; i++)
            {
                var player = ReInput.players.AllPlayers[i];
                if (string.Equals(player.name, _inputPlayerName))
                    this.player = player;
                else
                    player.controllers.maps.SetAllMapsEnabled(false);
            }
        }

        /// <summary>
        /// Only joysticks that no player owns yet are added to the active player, so joysticks
        /// already held by another player stay where they are.
        /// </summary>
        private void AddJoysticks()
        {
            foreach (var joystick in ReInput.controllers.Joysticks)
            {
                if(!ReInput.controllers.IsJoystickAssigned(joystick))
                    player.controllers.AddController(joystick,false);
            }
        }

        /// <summary>
        /// Maps each Rewired action name to its id; ToDictionary throws an ArgumentException if two
        /// actions share a name, which stops GlobalInitialization before the service is marked
        /// ready.
        /// </summary>
        private void CreateDictionary()
        {
            nameToId = ReInput.mapping.Actions.ToDictionary(action => action.name, action => action.id);
        }

        private List<InputAction> GetActionsByType(InputActionType actionType)
        {
            return ReInput.mapping.Actions.Where(inputAction => inputAction.type == actionType).ToList();
        }

        private void CheckActionNameInSystemInt(int actionId)
        {
            bool isAxis = IsAxis(actionId);
            bool isButton = IsButton(actionId);
            if (!isAxis)
            {
            }
        }

        /// <summary>
        /// Builds a fresh id array from the cached axis actions on every call and searches it
        /// linearly.
        /// </summary>
        private bool IsAxis(int actionId)
        {
            return GetActionAxis().Contains(actionId);
        }

        private bool IsButton(int actionId)
        {
            return GetActionButtons().Contains(actionId);
        }

        public string[] GetEventsInfo()
        {
            return inputEventSystem.GetEventsInfo();
        }

        /// <summary>
        /// The polling methods below forward the action id and timing arguments to the active
        /// Rewired player unchanged.
        /// </summary>
        public bool GetAnyButton()
        {
            return player.GetAnyButton();
        }

        public bool GetButton(int actionButton)
        {
            return player.GetButton(actionButton);
        }

        public bool GetButtonUp(int actionButton)
        {
            return player.GetButtonUp(actionButton);
        }

        public bool GetButtonDown(int actionButton)
        {
            return player.GetButtonDown(actionButton);
        }

        public double GetButtonTimePressed(int actionButton)
        {
            return player.GetButtonTimePressed(actionButton);
        }

        public bool GetButtonTimedPressUp(int actionId, float time, float maxTime)
        {
            return player.GetButtonTimedPressUp(actionId, time, maxTime);
        }

        public bool GetButtonTimedPressDown(int actionId, float pressedTime)
        {
            return player.GetButtonTimedPressDown(actionId, pressedTime);
        }

        public bool GetButtonTimedPress(int actionId, float pressedTime)
        {
            return player.GetButtonTimedPress(actionId, pressedTime);
        }

        public float GetAxis(int actionAxis)
        {
            return player.GetAxis(actionAxis);
        }

        /// <summary>
        /// The subscribe and unsubscribe methods hand the callback and action id to the
        /// InputEventSystem created in GlobalInitialization.
        /// </summary>
        public void SubscribeAxis(Action<InputEventData> callback, int actionId)
        {
            CheckActionNameInSystemInt(actionId);
            inputEventSystem.SubscribeAxis(callback, actionId);
        }

        public void SubscribeButtonPressed(Action<InputEventData> callback, int actionId)
        {
            CheckActionNameInSystemInt(actionId);
            inputEventSystem.SubscribeButtonPressed(callback, actionId);
        }

        public void SubscribeButtonReleased(Action<InputEventData> callback, int actionId)
        {
            CheckActionNameInSystemInt(actionId);
            inputEventSystem.SubscribeButtonReleased(callback, actionId);
        }

        public void UnsubscribeAxis(Action<InputEventData> callback, int actionId)
        {
            CheckActionNameInSystemInt(actionId);
            inputEventSystem.UnsubscribeAxis(callback, actionId);
        }

        public void UnsubscribeButtonPressed(Action<InputEventData> callback, int actionId)
        {
            CheckActionNameInSystemInt(actionId);
            inputEventSystem.UnsubscribeButtonPressed(callback, actionId);
        }

        public void UnsubscribeButtonReleased(Action<InputEventData> callback, int actionId)
        {
            CheckActionNameInSystemInt(actionId);
            inputEventSystem.UnsubscribeButtonReleased(callback, actionId);
        }

        /// <summary>
        /// Throws KeyNotFoundException when the name is not a Rewired action.
        /// </summary>
        public int GetActionId(string actionName)
        {
            return nameToId[actionName];
        }

        /// <summary>
        /// Ids come out in the order Rewired lists the actions, filtered by type during
        /// GlobalInitialization.
        /// </summary>
        public int[] GetActionAxis()
        {
            return axis.Select(inputAction => inputAction.id).ToArray();
        }

        public int[] GetActionButtons()
        {
            return buttons.Select(inputAction => inputAction.id).ToArray();
        }
    }
}
