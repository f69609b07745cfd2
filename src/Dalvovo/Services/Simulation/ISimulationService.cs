namespace Dalvovo.Services.Simulation
{
    /// <summary>
    /// Service bound to SimulationService.
    /// </summary>
    public interface ISimulationService
    {
    }
}
