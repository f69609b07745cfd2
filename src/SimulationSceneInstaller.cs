/*
 * Registers the simulation scene's dependencies, all as singletons. These are the scene
 * orchestrator as an entry point, the scenery and services loader plugins, a vehicle database
 * built from a prefab, and an instantiate service. The orchestrator and the services loader get
 * their ordering lists as named constructor parameters.
 */
using Dalvovo;
using Dalvovo.Orchestrator.Plugins;
using Dalvovo.Services;
using Dalvovo.Services.Vehicle;
using UnityEngine;
using VContainer;
using VContainer.Unity;

public class SimulationSceneInstaller : InstallerComponent
{
    [SerializeField] private SceneVehicleDatabaseService vehicleDatabaseService;

    public override void Install(IContainerBuilder builder)
    {
        InstallPlugins(builder);
        
        builder.RegisterEntryPoint<SceneOrchestrator>(Lifetime.Singleton)
                .WithParameter("initializationPluginOrder", PluginInitializationList.SceneInitializationOrder);

        // This creates an instance of the serialized prefab when it is first resolved and exposes
        // it only through its interfaces.
        builder.RegisterComponentInNewPrefab(vehicleDatabaseService, Lifetime.Singleton).AsImplementedInterfaces();
        builder.Register<InstantiateService>(Lifetime.Singleton).AsImplementedInterfaces();
    }

    private void InstallPlugins(IContainerBuilder builder)
    {
        builder.Register<SceneryLoaderPlugin>(Lifetime.Singleton).AsImplementedInterfaces();

        builder.Register<ServicesLoaderPlugin>(Lifetime.Singleton)
                .AsImplementedInterfaces()
                .WithParameter("initializationServicesOrder", ServicesInitializationList.SceneInitializationOrder);
    }
}
