/*
 * Lets features subscribe callbacks by action id to one Rewired player's axis, button-pressed and
 * button-released events. Each event kind has its own dictionary from action id to a callback
 * list. The first subscription for an id registers a single Rewired delegate for that id and event
 * type, and removing the last callback unregisters it. When Rewired fires, the matching handler
 * looks up the id and calls every stored callback with an InputEventData wrapping the raw event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rewired;

/// <summary>
/// Input event data structure used to create events for a feature in the game.
/// </summary>
public struct InputEventData
{
    /// <summary>
    /// Raw Rewired event that every getter below reads from.
    /// </summary>
    Rewired.InputActionEventData rewiredInputEventData;

    public InputEventData(Rewired.InputActionEventData obj)
    {
        this.rewiredInputEventData = obj;
    }

    public string GetActionName()
    {
        return this.rewiredInputEventData.actionName;
    }

    public int GetActionId()
    {
        return this.rewiredInputEventData.actionId;
    }

    /// <summary>
    /// Only uses for Button actions.
    /// </summary>
    public bool GetButton()
    {
        return this.rewiredInputEventData.GetButton();
    }

    /// <summary>
    /// Only uses for Axis actions.
    /// </summary>
    public float GetAxis()
    {
        return this.rewiredInputEventData.GetAxis();
    }

    public string GetEventType()
    {
        return this.rewiredInputEventData.eventType.ToString();
    }
}

/// <summary>
/// This class is used to create input events for a feature in the game.
/// </summary>
public class InputEventSystem
{
    /// <summary>
    /// A key exists only while its list has at least one callback, and a key being present means a
    /// Rewired delegate was registered for that id.
    /// </summary>
    Dictionary<int, List<Action<InputEventData>>> axisEventDic;
    Dictionary<int, List<Action<InputEventData>>> buttonPressedEventDic;
    Dictionary<int, List<Action<InputEventData>>> buttonReleasedEventDic;

    /// <summary>
    /// Player whose input event delegates are added and removed as ids gain their first callback or
    /// lose their last one.
    /// </summary>
    Rewired.Player player;

    public InputEventSystem(Rewired.Player player)
    {
        this.player = player;
        // The dictionaries must exist before any Subscribe or Unsubscribe call, which is why the
        // constructor creates them.
        InitializeDictionaries();
    }

    #region Add Event functions

    public void SubscribeAxis(Action<InputEventData> callback, int actionId)
    {
        AddEvent(callback, actionId, Rewired.InputActionEventType.AxisActiveOrNeutral, this.axisEventDic, OnAxisRewiredEvent);
    }

    public void SubscribeButtonPressed(Action<InputEventData> callback, int actionId)
    {
        AddEvent(callback, actionId, Rewired.InputActionEventType.ButtonJustPressed, this.buttonPressedEventDic, OnButtonPressedRewiredEvent);
    }

    public void SubscribeButtonReleased(Action<InputEventData> callback, int actionId)
    {
        AddEvent(callback, actionId, Rewired.InputActionEventType.ButtonJustReleased, this.buttonReleasedEventDic, OnButtonReleasedRewiredEvent);
    }

    #endregion

    #region Remove Event functions

    public void UnsubscribeAxis(Action<InputEventData> callback, int actionId)
    {
        RemoveEvent(callback, actionId, Rewired.InputActionEventType.AxisActiveOrNeutral, this.axisEventDic, OnAxisRewiredEvent);
    }

    public void UnsubscribeButtonPressed(Action<InputEventData> callback, int actionId)
    {
        RemoveEvent(callback, actionId, Rewired.InputActionEventType.ButtonJustPressed, this.buttonPressedEventDic, OnButtonPressedRewiredEvent);
    }

    public void UnsubscribeButtonReleased(Action<InputEventData> callback, int actionId)
    {
        RemoveEvent(callback, actionId, Rewired.InputActionEventType.ButtonJustReleased, this.buttonReleasedEventDic, OnButtonReleasedRewiredEvent);
    }

    #endregion

    /// <summary>
    /// Rewired is told about an id only once, on its first callback, so each Rewired event reaches
    /// one handler, and that handler calls every callback in the list. A callback added twice is
    /// stored twice and runs twice per event.
    /// </summary>
    private void AddEvent(Action<InputEventData> callback, int actionId, Rewired.InputActionEventType actionEventType, Dictionary<int, List<Action<InputEventData>>> eventDic, Action<Rewired.InputActionEventData> rewiredEvent)
    {
        if (!eventDic.ContainsKey(actionId))
        {
            eventDic.Add(actionId, new List<Action<InputEventData>>());
            player.AddInputEventDelegate(rewiredEvent, UpdateLoopType.Update, actionEventType, actionId);
        }

        // Example: subscribing A and then B to action 5 registers one delegate and leaves the list
        // as [A, B].
        eventDic[actionId].Add(callback);
    }

    /// <summary>
    /// Nothing happens for an unknown id or a callback that is not in the list. List.Remove drops
    /// only the first match, so a callback added twice needs two removals before the id is
    /// released.
    /// </summary>
    private void RemoveEvent(Action<InputEventData> callback, int actionId, Rewired.InputActionEventType actionEventType, Dictionary<int, List<Action<InputEventData>>> eventDic, Action<Rewired.InputActionEventData> rewiredEvent)
    {
        if (eventDic.ContainsKey(actionId))
        {
            List<Action<InputEventData>> callbacks = eventDic[actionId];

            if (callbacks.Contains(callback))
            {
                callbacks.Remove(callback);

                if (!callbacks.Any())
                {
                    // With the key gone, a later subscription for this id goes through the
                    // first-callback path again and registers a new Rewired delegate.
                    eventDic.Remove(actionId);

                    //When the application is closing, this will generate an error because the ReInput class is destroyed before these comparisons are made.
                    if (Rewired.ReInput.isReady)
                    {
                        player.RemoveInputEventDelegate(rewiredEvent, actionEventType, actionId);
                    }
                }
            }
        }
    }

    #region Rewired callbacks

    /// <summary>
    /// Rewired event callback linked to the Axis events dictionary.
    /// </summary>
    void OnAxisRewiredEvent(Rewired.InputActionEventData obj)
    {
        CallCallbacks(this.axisEventDic, obj);
    }

    /// <summary>
    /// Rewired event callback linked to the ButtonPressed events dictionary.
    /// </summary>
    void OnButtonPressedRewiredEvent(Rewired.InputActionEventData obj)
    {
        CallCallbacks(this.buttonPressedEventDic, obj);
    }

    /// <summary>
    /// Rewired event callback linked to the ButtonReleased events dictionary.
    /// </summary>
    void OnButtonReleasedRewiredEvent(Rewired.InputActionEventData obj)
    {
        CallCallbacks(buttonReleasedEventDic, obj);
    }

    #endregion

    /// <summary>
    /// Events for ids with no entry are ignored. The loop runs over a copy of the list, so a
    /// callback can subscribe or unsubscribe while callbacks are being called without changing the
    /// list being iterated.
    /// </summary>
    void CallCallbacks(Dictionary<int, List<Action<InputEventData>>> eventDic, Rewired.InputActionEventData obj)
    {
        if (eventDic.ContainsKey(obj.actionId))
        {
            List<Action<InputEventData>> callbacksList = new List<Action<InputEventData>>(eventDic[obj.actionId]);

            callbacksList.ForEach(
                (callBack) =>
                {
                    // Each callback gets its own InputEventData wrapping the same raw event.
                    callBack(new InputEventData(obj));
                });
            callbacksList.Clear();
        }
    }

    /// <summary>
    /// Returns one header line per dictionary plus one line per action id. Example: 2 axis ids, 1
    /// pressed id and 0 released ids give 3 headers plus 3 entries, which is 6 lines.
    /// </summary>
    public string[] GetEventsInfo()
    {
        int dictionaryAmount = 3;
        List<string> eventsInfo = new List<string>(this.axisEventDic.Count + this.buttonPressedEventDic.Count + this.buttonReleasedEventDic.Count + dictionaryAmount);

        AddEventInfoFromEventDic(this.axisEventDic, eventsInfo, "Axis events");
        AddEventInfoFromEventDic(this.buttonPressedEventDic, eventsInfo, "Button Pressed events");
        AddEventInfoFromEventDic(this.buttonReleasedEventDic, eventsInfo, "Button Released events");

        return eventsInfo.ToArray();
    }

    private void AddEventInfoFromEventDic(Dictionary<int, List<Action<InputEventData>>> eventDic, List<string> eventInfo, string dicName)
    {
        eventInfo.Add(dicName + ":");

        for (int i = 0; i < eventDic.Count; i++)
        {
            // Takes the i-th entry in the dictionary's enumeration order, so lines follow that
            // order rather than sorted ids.
            KeyValuePair<int, List<Action<InputEventData>>> dicElement = eventDic.ElementAt(i);

            // Example line: a tab followed by "Action:5=>2 events".
            string eventString = "\tAction:" + dicElement.Key.ToString() + "=>" + dicElement.Value.Count.ToString() + " events";
            eventInfo.Add(eventString);
        }
    }

    private void InitializeDictionaries()
    {
        this.axisEventDic = new Dictionary<int, List<Action<InputEventData>>>();
        this.buttonPressedEventDic = new Dictionary<int, List<Action<InputEventData>>>();
        this.buttonReleasedEventDic = new Dictionary<int, List<Action<InputEventData>>>();
    }
}
