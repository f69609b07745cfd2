using System;

// The idea is using an event (delegate), then another class can subscribe to this event in order to handle the event 
// as far this implementations are the same, otherwise the event will be null.


public interface IPopUpElement
{
    /// <summary>
    /// Static and shared by every implementer; it is null until some listener subscribes.
    /// </summary>
    public static Action<IPopUpData> onShowPopUp;
}
