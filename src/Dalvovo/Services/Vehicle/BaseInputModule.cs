/*
 * Base for a single input module. It receives the vehicle and input service, exposes per-frame
 * hooks, and offers helpers that turn button presses into integer values. Nested serializable
 * types map Rewired action ids to values in the inspector. The button helpers read _inputService,
 * so they only work after InjectDependencies has run.
 */
using Rewired;
using System;
using UnityEngine;

namespace Dalvovo.Services.Vehicle
{
    public abstract class BaseInputModule : MonoBehaviour
    {
        [Serializable]
        public class InputToValue
        {
            public string name;
            [ActionIdProperty(typeof(RewiredActions))] public int actionId;
            public int value;
            public InputToValue(string name, int value, int actionId)
            {
                this.name = name;
                this.value = value;
                this.actionId = actionId;
            }
        }

        [Serializable]
        public class SeveralInputToValue
        {
            public string name;
            [ActionIdProperty(typeof(RewiredActions))] public int[] actionsId;
            public int value;
        }

        [Serializable]
        public class InputToDefaultValue
        {
            public string name;
            [ActionIdProperty(typeof(RewiredActions))] public int actionId;
            public InputToDefaultValue(string name, int actionId)
            {
                this.name = name;
                this.actionId = actionId;
            }
        }

        protected IInputService _inputService;
        protected IConfigurableVehicle _vehicle;
        protected bool isReady;

        public virtual void InjectDependencies(IConfigurableVehicle vehicle, IInputService inputService)
        {
            _vehicle = vehicle;
            _inputService = inputService;
        }

        public virtual void Init() { }
        public virtual void OnFixedUpdate() { }
        public virtual void OnUpdate() { }

        /// <summary>
        /// Once the input service has been seen, isReady stays true; until then every call checks
        /// again.
        /// </summary>
        public virtual bool IsReady()
        {
            if (!isReady)
            {
                isReady = _inputService != null;
            }

            return isReady;
        }

        protected void SetListValue(System.Collections.Generic.List<InputToValue> inputList, int id)
        {
            // Checks entries in list order and applies only the first whose button went down this
            // frame. For example, with [(X,1),(Y,2)] and both pressed, SetValue(id, 1) is called.
            foreach (var inputToValue in inputList)
            {
                if (IsButtonDown(inputToValue.actionId))
                {
                    SetValue(id, inputToValue.value);
                    break;
                }
            }
        }

        /// <summary>
        /// Same first-match rule, but the chosen value goes to the supplied callback instead of
        /// SetValue.
        /// </summary>
        protected void SetListValue(System.Collections.Generic.List<InputToValue> inputList, Action<int> doWithValue)
        {
            foreach (var inputToValue in inputList)
            {
                if (IsButtonDown(inputToValue.actionId))
                {
                    doWithValue(inputToValue.value);
                    break;
                }
            }
        }

        /// <summary>
        /// Does nothing here; subclasses override it to store the value chosen by SetListValue.
        /// </summary>
        protected virtual void SetValue(int idValue, int value) { }

        protected bool IsButtonDown(int actionId) => _inputService.GetButtonDown(actionId);
        protected bool IsButton(int actionId) => _inputService.GetButton(actionId);

        public virtual void Dispose() { }
    }
}
