/*
 * Empty ISimulationService implementation that declares no members or state of its own.
 */
using Dalvovo.Utils;
using VContainer;

namespace Dalvovo.Services.Simulation
{
    public class SimulationService : ISimulationService
    {
    }
}
