/*
 * A container scope for the simulation that lets its installers configure the builder only on the
 * first Configure call.
 */
using Dalvovo.Orchestrator;
using UnityEngine;
using VContainer;

public class SimulationLifetimeScope : LifetimeScopeWithInstaller
{
    private bool _initialized = false;
    protected override void Configure(IContainerBuilder builder)
    {
        // Later calls log and return, so base.Configure adds the registrations only once.
        if (_initialized)
        {
            Debug.Log("SimulationLifetimeScope.Configure estoy intentando volver a inicializarme");
            return;
        }
        _initialized = true;
        base.Configure(builder);
    }
}
