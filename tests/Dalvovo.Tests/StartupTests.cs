/*
 * The application and simulation scenes are built here, and GlobalOrchestrator, SceneOrchestrator
 * and ServicesLoaderPlugin are checked. Services must start in the listed order while progress is
 * reported, and finalise in reverse. A listed service that is unregistered or fails must be
 * reported with its error group and code. Subscriptions to OnServiceReady and load events are made
 * before the frame that starts loading, because the events fire during that frame. Static state
 * changed by a test, such as the pop-up handler and the scene initialization order, is restored in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dalvovo.Orchestrator.Plugins;
using Dalvovo.PackageWrappers;
using Dalvovo.Services;
using Dalvovo.Services.Errors;
using Dalvovo.Services.Simulation;
using Dalvovo.Services.Workflow;
using Host;
using NodeCanvas.StateMachines;
using UnityEngine;
using UnityEngine.SceneManagement;
using VContainer;
using Xunit;

namespace Dalvovo.Tests
{
    public class StartupTests : EngineTest
    {
        [Fact]
        public void Application_scope_starts_the_global_services_in_the_listed_order()
        {
            var application = Scenes.BuildApplicationScene();
            var container = application.Scope.Container;
            var ready = new List<string>();
            foreach (var service in container.Resolve<IReadOnlyList<IGlobalService>>())
                service.OnServiceReady += s => ready.Add(s.GetType().Name);
            var progress = new List<float>();
            var completed = false;
            var orchestrator = (GlobalOrchestrator)application.Orchestrator;
            orchestrator.OnLoadProgress += (message, value) => progress.Add(value);
            orchestrator.OnLoadComplete += () => completed = true;

            Assert.Equal("XML", container.Resolve<ConfigurationManager>().Info.SimulationInfoType);
            Assert.Equal("Town", container.Resolve<SimulationManager>().SimulationInfo.Scenery);
            Assert.Equal("HOST", container.Resolve<SessionManager>().SessionInfo.NetworkConnectionType);
            // Nothing is ready before the first frame, even though the configuration is already
            // read.
            Assert.False(orchestrator.IsReady);

            Engine.RunFrame();

            Assert.Equal(new[] { "WorkflowService", "RewireInputSystem", "GUIService", "VehicleDatabaseService", "NetworkService" }, ready);
            // Five services give progress steps of 0.2. Rounding to two places absorbs float error
            // in the summed values.
            Assert.Equal(new[] { 0.2f, 0.4f, 0.6f, 0.8f, 1.0f }, progress.Select(p => (float)Math.Round(p, 2)));
            Assert.True(application.Fsm.GetExposedParameterValue<bool>("Initialize"));
            Assert.True(completed);
            Assert.True(orchestrator.IsReady);
        }

        [Fact]
        public void A_listed_global_service_that_is_not_registered_fails_the_load_with_group_1()
        {
            var errorHandler = new ErrorHandler();
            errorHandler.Initialize();
            var fsm = new GameObject("FSM").AddComponent<FSMOwner>();
            var order = new List<Type> { typeof(IWorkflowService), typeof(IAssetsService), typeof(IInputService) };
            // IInputService is listed, but no service implements it, so loading stops at the third
            // entry.
            var orchestrator = new GlobalOrchestrator(fsm, new IGlobalService[] { new WorkflowService(), new AssetsService() }, order, errorHandler);
            var failures = new List<(int, int, string)>();
            orchestrator.OnLoadFailed += (group, code, reason) => failures.Add((group, code, reason));
            var popUps = new List<IPopUpData>();
            Action<IPopUpData> showPopUp = popUps.Add;
            // onShowPopUp is static. The handler is removed in finally so the pop-up does not leak
            // into other tests.
            IPopUpElement.onShowPopUp += showPopUp;
            try
            {
                orchestrator.Start();
            }
            finally
            {
                IPopUpElement.onShowPopUp -= showPopUp;
            }

            var failure = Assert.Single(failures);
            Assert.Equal(ErrorCodes.GROUP_GLOBAL_ORCHESTRATOR, failure.Item1);
            Assert.Equal(ErrorCodes.CODE_GLOBAL_ORCHESTRATOR_SERVICE_MAP_NOTFOUND, failure.Item2);
            Assert.Contains(typeof(IInputService).ToString(), failure.Item3);
            // The pop-up message starts with the text 1.0 and a newline, followed by the same
            // reason passed to OnLoadFailed.
            Assert.StartsWith("1.0\n" + failure.Item3, Assert.Single(popUps).message);
            Assert.False(orchestrator.IsReady);
        }

        [Fact]
        public void Global_fsm_tasks_send_the_simulation_type_and_end_once_the_orchestrator_is_ready()
        {
            var application = StartApplication();
            // Two frames: one for the orchestrator to become ready and one for the FSM task to
            // send its event and end.
            Engine.RunFrames(2);

            var sent = Assert.Single(application.Fsm.SentEvents);
            Assert.Equal("SimulationType", sent.Key);
            Assert.Equal("XML", sent.Value);
            Assert.False(application.Fsm.isRunning);
        }

        [Fact]
        public void Simulation_scene_loads_the_scenery_lighting_last_then_the_services_in_order()
        {
            var application = StartApplication();
            var simulation = Scenes.BuildSimulationScene(application);
            var container = simulation.Scope.Container;
            // The task is injected from the simulation scope and placed in an FSM as an action
            // state, so it starts running on the next frame.
            var task = new StartSimulationTask();
            container.Inject(task);
            var fsm = new GameObject("Scene FSM").AddComponent<FSMOwner>();
            fsm.graph.allNodes.Add(new ActionState(task));
            var ready = new List<string>();
            foreach (var service in container.Resolve<IReadOnlyList<ISceneService>>())
                service.OnServiceReady += s => ready.Add(s.GetType().Name);
            var completed = false;
            ((SceneOrchestrator)simulation.Orchestrator).OnLoadComplete += () => completed = true;

            Engine.RunFrame();
            Assert.True(task.isRunning);
            Assert.True(Engine.RunUntil(() => simulation.Orchestrator.IsReady, 10));
            // One more frame lets the task see that the orchestrator is ready and end.
            Engine.RunFrame();

            // The lighting scene loads after the scenery it belongs to.
            Assert.Equal(new[] { "Town", "Town_lighting" }, SceneManager.LoadedScenes.Select(s => s.name));
            Assert.Equal(new[] { "SceneVehicleDatabaseService", "SpawnPointService", "VehicleService", "CameraService" }, ready);
            Assert.True(completed);
            Assert.True(task.hasEnded);

            var plugin = container.Resolve<IReadOnlyList<IOrchestratorPlugin>>().OfType<ServicesLoaderPlugin>().Single();
            var console = Console.Out;
            var log = new StringWriter();
            // Console output is captured and restored in finally, even if finalisation throws.
            Console.SetOut(log);
            try
            {
                plugin.FinalizeInScene();
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Equal(new[] { "CameraService", "VehicleService", "SpawnPointService", "SceneVehicleDatabaseService" },
                log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(line => line.Split(':')[1].Split('(')[0].Trim().Split('.').Last()));
        }

        [Fact]
        public void A_listed_scene_service_that_is_not_registered_fails_the_scene_load_with_group_2()
        {
            var application = StartApplication();
            // The initialization order is a static list. The extra entry is removed in finally so
            // other tests keep the normal order.
            ServicesInitializationList.SceneInitializationOrder.Add(typeof(ISimulationService));
            try
            {
                var orchestrator = (SceneOrchestrator)Scenes.BuildSimulationScene(application).Orchestrator;
                var failures = new List<(int, int, string)>();
                orchestrator.OnLoadFailed += (group, code, reason) => failures.Add((group, code, reason));

                Assert.True(Engine.RunUntil(() => failures.Count > 0, 10));
                var failure = Assert.Single(failures);
                Assert.Equal((ErrorCodes.GROUP_SCENE_ORCHESTRATOR, ErrorCodes.CODE_SCENE_ORCHESTRATOR_SERVICE_MAP_NOTFOUND), (failure.Item1, failure.Item2));
                Assert.Contains(typeof(ISimulationService).ToString(), failure.Item3);
                Assert.False(orchestrator.IsReady);
            }
            finally
            {
                ServicesInitializationList.SceneInitializationOrder.Remove(typeof(ISimulationService));
            }
        }

        [Fact]
        public void A_scene_service_that_fails_stops_the_services_plugin_and_reports_it()
        {
            var builder = new ContainerBuilder();
            builder.Register<FailingCameraService>(Lifetime.Singleton).AsImplementedInterfaces();
            builder.Register<ServicesLoaderPlugin>(Lifetime.Singleton).AsImplementedInterfaces()
                .WithParameter("initializationServicesOrder", new List<Type> { typeof(ICameraService), typeof(IAssetsService) });
            var plugin = builder.Build().Resolve<IServicesLoaderPlugin>();
            var failures = new List<(int, int, string)>();
            plugin.OnPluginFailed += (group, code, reason) => failures.Add((group, code, reason));
            var ready = false;
            plugin.OnPluginReady += _ => ready = true;

            plugin.Initialize();

            // The plugin reports its own group and code, not the 9 and 9 raised by the service,
            // while keeping the service's reason.
            Assert.Equal((ErrorCodes.GROUP_SCENE_ORCHESTRATOR, ErrorCodes.CODE_SCENE_ORCHESTRATOR_SERVICE_NOT_INITIALIZED, "no camera"), Assert.Single(failures));
            Assert.False(ready);
        }

        [Fact]
        public void Assets_service_is_registered_and_ready_at_once()
        {
            var application = StartApplication();
            var assets = application.Scope.Container.Resolve<IAssetsService>();
            IService readyService = null;
            assets.OnServiceReady += s => readyService = s;

            // The ready event is raised inside GlobalInitialization, so the handler has already
            // run when the call returns.
            assets.GlobalInitialization();

            Assert.Same(assets, readyService);
            Assert.True(assets.IsServiceReady);
        }

        /// <summary>
        /// A scene service that fails as it starts.
        /// </summary>
        private sealed class FailingCameraService : ICameraService
        {
            /// <summary>
            /// Adding and removing do nothing, so OnServiceReady can never fire.
            /// </summary>
            public event ServiceReady OnServiceReady { add { } remove { } }
            public event ServiceInitializationFailed OnServiceFailed;
            public string ServiceName => nameof(FailingCameraService);
            public bool IsServiceReady => false;
            /// <summary>
            /// The failure is raised synchronously during InitializeInScene.
            /// </summary>
            public void InitializeInScene() => OnServiceFailed?.Invoke(this, 9, 9, "no camera");
            public void FinalizeInScene() { }
        }
    }
}
