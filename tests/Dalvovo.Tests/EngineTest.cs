using System;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dalvovo.Tests
{
    /// <summary>
    /// Each test starts from an empty world and leaves one; the configuration is the one shipped with
    /// the program.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected EngineTest()
        {
            Engine.Reset();
            Application.dataPath = null;
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            Application.dataPath = null;
        }

        /// <summary>
        /// The application scene as the start builds it, run until the global orchestrator is ready.
        /// </summary>
        protected static ApplicationScene StartApplication()
        {
            var application = Scenes.BuildApplicationScene();
            Assert.True(Engine.RunUntil(() => application.Orchestrator.IsReady, 10));
            return application;
        }

        /// <summary>
        /// The application, then the simulation scene as the start builds it, run until the scene
        /// orchestrator is ready.
        /// </summary>
        protected static ApplicationScene StartSimulation()
        {
            var application = StartApplication();
            var simulation = Scenes.BuildSimulationScene(application);
            Assert.True(Engine.RunUntil(() => simulation.Orchestrator.IsReady, 10));
            return application;
        }
    }
}
