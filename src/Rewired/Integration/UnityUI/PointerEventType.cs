/*
 * Distinguishes mouse pointer events from touch pointer events in the Rewired Unity UI
 * integration.
 */
namespace Rewired.Integration.UnityUI
{
    public enum PointerEventType
    {
        Mouse,
        Touch,
    }
}
