/*
 * Registers the global services: workflow and assets services as plain singletons, and network,
 * vehicle database and GUI services each created from a serialized prefab. Each is exposed only
 * through its implemented interfaces, so those that implement IGlobalService reach
 * GlobalOrchestrator's service list.
 */
using Dalvovo.Services.GUI;
using Dalvovo.Services.Network;
using Dalvovo.Services.Workflow;
using UnityEngine;
using VContainer;
using VContainer.Unity;
using Dalvovo.Services;

namespace Dalvovo
{
    public class GlobalServicesInstaller : InstallerComponent
    {
        [SerializeField] NetworkService            networkService;
        [SerializeField] GUIService                guiService;        
        [SerializeField] VehicleDatabaseService    vehicleDatabaseService;        

        public override void Install(IContainerBuilder builder)
        {            
            builder.Register<WorkflowService>(Lifetime.Singleton).AsImplementedInterfaces();
            builder.Register<AssetsService>(Lifetime.Singleton).AsImplementedInterfaces();            

            // Each prefab field must be assigned in the inspector, and the container creates one
            // instance of it as a singleton.
            builder.RegisterComponentInNewPrefab(networkService, Lifetime.Singleton).AsImplementedInterfaces();
            builder.RegisterComponentInNewPrefab(vehicleDatabaseService, Lifetime.Singleton).AsImplementedInterfaces();            
            builder.RegisterComponentInNewPrefab(guiService, Lifetime.Singleton).AsImplementedInterfaces();            
        }   
    }
}
