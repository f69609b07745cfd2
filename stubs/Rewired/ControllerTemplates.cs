// Replacement for the Rewired input library, written from the project's calls (plus a joystick stand-in for the device).

namespace Rewired
{
    /// <summary>
    /// Base of the controller template interfaces (src/Rewired/IFlightPedalsTemplate.cs); types only.
    /// </summary>
    public interface IControllerTemplate
    {
    }

    public interface IControllerTemplateAxis
    {
    }
}
