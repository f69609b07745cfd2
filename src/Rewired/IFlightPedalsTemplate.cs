#pragma warning disable 1591


using Rewired;

namespace Rewired {
    /// <summary>
    /// Flight Controller Hardware Template Interface.
    /// </summary>
    public interface IFlightPedalsTemplate : IControllerTemplate {

        //This is the interface class for flight instructor pedals

        IControllerTemplateAxis leftPedal { get; }
        /// <summary>
        /// Pedal axes are read separately, one per foot.
        /// </summary>
        IControllerTemplateAxis rightPedal { get; }
        IControllerTemplateAxis slide { get; }
    }

}
