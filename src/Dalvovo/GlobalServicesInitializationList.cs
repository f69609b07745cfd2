/*
 * Static lists of service interface types that set the order in which GlobalOrchestrator
 * initializes global services. GlobalInstaller passes SceneInitializationOrder to the
 * orchestrator.
 */
using System;
using System.Collections.Generic;
using Dalvovo.Services;
using Dalvovo.Services.GUI;
using Dalvovo.Services.Network;
using Dalvovo.Services.Workflow;

namespace Dalvovo
{
    public static class GlobalServicesInitializationList
    {
        /// <summary>
        /// Each type here needs a registered IGlobalService that implements it, or loading stops
        /// with the map-not-found error. The list's order is the order of initialization.
        /// </summary>
        public static readonly List<Type> SceneInitializationOrder = new List<Type>
        {   
            typeof(IWorkflowService),
            typeof(IInputService),
            typeof(IGUIService),
            typeof(IGlobalVehicleDatabaseService),
            typeof(INetworkService),
        };

        // Pipeline when going to network game i.e. 'NetworkSimulationMode'
        public static readonly List<Type> NetworkInitializationOrder = new List<Type>
        {
        };

        // Pipeline when going to replay game
        public static readonly List<Type> ReplayInitializationOrder = new List<Type>
        {
        };
    }
}
