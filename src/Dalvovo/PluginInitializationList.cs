using System;
using System.Collections.Generic;
using Dalvovo.Orchestrator.Plugins;

namespace Dalvovo
{
    public static class PluginInitializationList
    {
        /// <summary>
        /// Scenery loads before the services plugin. Each plugin waits for the previous one to
        /// report ready, and every type needs a registered plugin.
        /// </summary>
        public static readonly List<Type> SceneInitializationOrder = new List<Type>
        {             
            typeof(ISceneryLoaderPlugin),                                     
            typeof(IServicesLoaderPlugin),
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
