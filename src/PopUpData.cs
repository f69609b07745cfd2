/// <summary>
/// Mutable description of a popup that PopUpManager passes to SimplePopUp. The seven-argument
/// Initialize sets the title, message, button flags, auto-close flag and delay, and the accept and
/// cancel callbacks. The five-argument overload sets the same values except the callbacks, which
/// keep their current values and are null on a new instance; SimplePopUp then closes the popup on
/// click. Neither overload sets hideScreenOnShow, defaultMonitor or indexMonitorShow. The callback
/// properties use IPopUpData.ButtonCallBack, not the nested ButtonCallBack delegate.
/// </summary>
public class PopUpData : IPopUpData
{
    public delegate void ButtonCallBack();

    public string title { get; set; }
    public string message { get; set; }

    public BUTTON_FLAGS buttonsType { get; set; }

    public bool autoClose { get; set; }
    public float closeAtTime { get; set; }

    public bool hideScreenOnShow { get; set; }
    public bool defaultMonitor { get; set; }
    public int indexMonitorShow { get; set; }

    public IPopUpData.ButtonCallBack acceptButtonSignal { get; set; }

    public IPopUpData.ButtonCallBack cancelButtonSignal { get; set; }
    
    public void Initialize(string title, string message, BUTTON_FLAGS buttonFlag, bool autoClose, float closeAtTime, IPopUpData.ButtonCallBack acceptButtonSignal, IPopUpData.ButtonCallBack cancelButtonSignal)
    {
        this.title = title;

        this.message = message;

        this.autoClose = autoClose;

        this.buttonsType = buttonFlag;

        this.closeAtTime = closeAtTime;

        this.acceptButtonSignal = acceptButtonSignal;

        this.cancelButtonSignal = cancelButtonSignal;
    }

    public void Initialize(string title, string message, BUTTON_FLAGS buttonFlag, bool autoClose, float closeAtTime)
    {
        this.title = title;

        this.message = message;

        this.autoClose = autoClose;

        this.buttonsType = buttonFlag;

        this.closeAtTime = closeAtTime;
    }
}
