/// <summary>
/// Order sets the numeric values stored as button_type in the error XML.
/// </summary>
public enum BUTTON_FLAGS
{
    NONE,
    ACCEPT,
    CANCEL,
}
