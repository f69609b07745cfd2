/*
 * Global input service contract built on Rewired, in which actions are addressed by integer ids
 * such as those in RewiredActions, and GetActionId converts an action name to its id. Callers can
 * poll buttons and axes, including press durations and timed presses. Alternatively they can
 * subscribe callbacks that receive Rewired InputEventData for an action, and later unsubscribe
 * them using the same callback and id.
 */
using System;
using Rewired;
using UnityEngine;
using Dalvovo.Services;

namespace Dalvovo.Services
{

    public interface IInputService : IGlobalService
    {
        public abstract int[] GetActionAxis();
        public abstract int[] GetActionButtons();
        public abstract bool GetAnyButton();
        public abstract bool GetButton(int actionButton);
        public abstract bool GetButtonUp(int actionButton);
        public abstract bool GetButtonDown(int actionButton);
        public abstract double GetButtonTimePressed(int actionButton);
        /// <summary>
        /// Unlike the other timed queries, this one takes both a minimum and a maximum time.
        /// </summary>
        public abstract bool GetButtonTimedPressUp(int actionId, float time, float maxTime);
        public abstract bool GetButtonTimedPressDown(int actionId, float pressedTime);
        public abstract bool GetButtonTimedPress(int actionId, float pressedTime);
        public abstract float GetAxis(int actionAxis);

        public abstract void SubscribeAxis(Action<InputEventData> callback, int action);
        public abstract void SubscribeButtonPressed(Action<InputEventData> callback, int action);
        public abstract void SubscribeButtonReleased(Action<InputEventData> callback, int action);
        public abstract void UnsubscribeAxis(Action<InputEventData> callback, int action);
        public abstract void UnsubscribeButtonPressed(Action<InputEventData> callback, int action);
        public abstract void UnsubscribeButtonReleased(Action<InputEventData> callback, int action);

        public abstract int GetActionId(string actionName);
    }
}
