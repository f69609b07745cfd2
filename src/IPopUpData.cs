/*
 * Pop-up contents and behavior: title, message, button set, optional auto-close time, screen
 * hiding, monitor choice, and callbacks for the accept and cancel buttons.
 */
using UnityEngine;

public interface IPopUpData
{
    string title { get; set; }
    string message { get; set; }
    BUTTON_FLAGS buttonsType { get; set; }
    bool autoClose { get; set; }
    float closeAtTime { get; set; }
    bool hideScreenOnShow { get; set; }
    bool defaultMonitor { get; set; }
    int indexMonitorShow { get; set; }

    delegate void ButtonCallBack(); // create a type
    ButtonCallBack acceptButtonSignal { get; set; }
    ButtonCallBack cancelButtonSignal { get; set; }
}
