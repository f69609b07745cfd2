// The start: plays the engine and the device for the project's scripts. It builds the application
// scene, waits for the global orchestrator, then either drives the vehicle of the simulation scene
// (HOST) or finds the host by discovery and connects (CLIENT), as SessionInfo.xml says.
//   dotnet run --project examples/Host [-- --data FOLDER] [--serve SECONDS]
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading;
using Dalvovo;
using Dalvovo.Services.Network;
using Dalvovo.Services.Vehicle;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var serveSeconds = 0.0;
            for (var i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--data") Application.dataPath = args[i + 1];
                if (args[i] == "--serve") serveSeconds = double.Parse(args[i + 1]);
            }

            var application = Scenes.BuildApplicationScene();
            if (!Engine.RunUntil(() => application.Orchestrator.IsReady, 50))
            {
                Console.WriteLine("The global orchestrator did not become ready");
                return 1;
            }
            Engine.RunFrames(2);

            var network = (NetworkService)application.Scope.Container.Resolve<INetworkService>();
            var exitCode = network.NetworkMode == NETWORK_MODE.CLIENT ? Connect(network) : Drive(application);
            if (exitCode == 0 && serveSeconds > 0) RunInRealTime(serveSeconds, () => false);
            network.Shutdown();
            return exitCode;
        }

        /// <summary>
        /// Loads the simulation scene, then drives: throttle, throttle and steering, brake into reverse,
        /// handbrake.
        /// </summary>
        private static int Drive(ApplicationScene application)
        {
            var simulation = Scenes.BuildSimulationScene(application);
            if (!Engine.RunUntil(() => simulation.Orchestrator.IsReady, 50))
            {
                Console.WriteLine("The simulation scene did not become ready");
                return 1;
            }
            var physics = UnityEngine.Object.FindObjectOfType<VehiclePhysics>();
            Print("Spawned", physics);

            var wheel = application.Joystick;
            Phase("Throttle", physics, 100, () => wheel.SetAxis(RewiredActions.Throttle, 1f));
            Phase("Throttle and steering right", physics, 100, () => wheel.SetAxis(RewiredActions.SteeringWheel, 1f));
            Phase("Coasting", physics, 50, () =>
            {
                wheel.SetAxis(RewiredActions.Throttle, 0f);
                wheel.SetAxis(RewiredActions.SteeringWheel, 0f);
            });
            Phase("Brake into reverse", physics, 250, () => wheel.SetAxis(RewiredActions.Brake, 1f));
            Phase("Handbrake", physics, 100, () =>
            {
                wheel.SetAxis(RewiredActions.Brake, 0f);
                wheel.SetAxis(RewiredActions.HandBrake, 1f);
            });
            return 0;
        }

        private static void Phase(string name, VehiclePhysics physics, int frames, Action input)
        {
            input();
            Engine.RunFrames(frames);
            Print(name, physics);
        }

        private static void Print(string phase, VehiclePhysics physics) =>
            Console.WriteLine($"[Host] {phase}: position {physics.transform.position}, heading {physics.transform.eulerAngles.y:F1} deg");

        /// <summary>
        /// Connects to the first server that discovery finds, as the menu scene would.
        /// </summary>
        private static int Connect(NetworkService network)
        {
            var discovery = network.GetComponent<SimNetworkDiscovery>();
            var connecting = false;
            discovery.OnServerFound.AddListener((endPoint, response) =>
            {
                Console.WriteLine($"[Host] Server found: {response.ServerName} at {endPoint.Address}:{response.Port}, workflow state {response.WorkflowState}");
                if (connecting) return;
                connecting = true;
                discovery.SetConnectionDataAndStartClient(new KeyValuePair<IPAddress, DiscoveryResponseData>(endPoint.Address, response));
            });
            RunInRealTime(15, () => network.IsConnectedClient || network.ConnectionRefused);
            Console.WriteLine(network.IsConnectedClient ? "[Host] Connected and approved" : "[Host] Not connected");
            return network.IsConnectedClient ? 0 : 1;
        }

        private static void RunInRealTime(double seconds, Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds && !done())
            {
                Engine.RunFrame();
                Thread.Sleep(20);
            }
        }
    }
}
