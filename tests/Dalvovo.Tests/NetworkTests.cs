/*
 * The host NetworkService is started by the application scope, and clients are built in the same
 * process. The tests cover discovery, connection approval, spawning, the serialized discovery
 * response, the player and avatar runtime collections, and the avatar registry. StartClient writes
 * a CLIENT session file into a fresh temp folder and initialises a NetworkService from it.
 * ConnectOnDiscovery then starts that client on the first server its discovery reports.
 * RunInRealTime waits for network outcomes by running frames with short sleeps until a condition
 * holds. Dispose removes every folder StartClient created, after the base teardown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Dalvovo.Services.Network;
using Dalvovo.Services.Workflow;
using Dalvovo.Session;
using Host;
using Unity.Gameplay.Configuration;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Dalvovo.Tests
{
    /// <summary>
    /// The host as the shipped SessionInfo.xml starts it (port 7777, discovery at 47777, connection
    /// id 2 listed) and clients in the same process, all on 127.0.0.1.
    /// </summary>
    public sealed class NetworkTests : EngineTest
    {
        /// <summary>
        /// Temp folders made by StartClient, deleted in Dispose.
        /// </summary>
        private readonly List<string> _folders = new List<string>();

        public override void Dispose()
        {
            base.Dispose();
            // Each folder is deleted recursively with its configuration subfolder. A folder that
            // is already gone would throw and fail the teardown.
            foreach (var folder in _folders) Directory.Delete(folder, true);
        }

        [Fact]
        public void Host_starts_as_session_info_says_and_a_listed_client_connects_through_discovery()
        {
            // The cast to NetworkService gives access to its discovery component and to members
            // such as NetworkMode and ConnectionApprovalCallback.
            var network = (NetworkService)StartApplication().Scope.Container.Resolve<INetworkService>();
            var discovery = network.GetComponent<SimNetworkDiscovery>();
            Assert.Equal(NETWORK_MODE.HOST, network.NetworkMode);
            Assert.True(discovery.IsServer && discovery.IsRunning);
            Assert.True(network.IsHost && network.IsListening);
            Assert.NotNull(network.NetworkSceneManager);
            var approval = Object.FindObjectOfType<ServerConnectionApproval>();
            // The server-side approval object must already be spawned when the host is listening.
            Assert.True(approval.IsSpawned && approval.IsServer);

            var instance = new GameObject("Spawned");
            instance.AddComponent<NetworkObject>();
            GameObject spawned = null;
            // The spawn callback receives the same GameObject that was passed in, now carrying a
            // spawned NetworkObject.
            network.Spawn(instance, go => spawned = go);
            Assert.Same(instance, spawned);
            Assert.True(spawned.GetComponent<NetworkObject>().IsSpawned);
            var owned = new GameObject("Owned");
            owned.AddComponent<NetworkObject>();
            // The first argument of SpawnManager.Spawn becomes the owner, so client id 5 owns the
            // object.
            Assert.Equal(5ul, network.SpawnManager.Spawn(5, owned).GetComponent<NetworkObject>().OwnerClientId);

            var client = StartClient(2);
            Assert.Equal(NETWORK_MODE.CLIENT, client.NetworkMode);
            Assert.True(client.GetComponent<SimNetworkDiscovery>().IsClient);
            // The client sends its connection id as the bytes BitConverter gives for the int 2.
            Assert.Equal(BitConverter.GetBytes(2), client.NetworkConfig.ConnectionData);
            ConnectOnDiscovery(client);
            Assert.True(client.IsConnectedClient);
            // Two ids are connected: the host's own client and the listed client 2.
            Assert.Equal(2, network.ConnectedClientsIds.Count);
        }

        [Fact]
        public void Approval_refuses_unlisted_ids_and_short_payloads_but_approves_everyone_when_none_are_listed()
        {
            var network = (NetworkService)StartApplication().Scope.Container.Resolve<INetworkService>();

            // Id 3 is not in the host's list, so the approval callback refuses it.
            var unlisted = StartClient(3);
            ConnectOnDiscovery(unlisted);
            Assert.True(unlisted.ConnectionRefused);

            // Called directly: over a connection the stand-in refuses a callback that throws anyway.
            var response = new NetworkManager.ConnectionApprovalResponse { Approved = true };
            // The payload has two bytes, fewer than an int needs. The callback must reject it by
            // setting Approved to false without throwing.
            var request = new NetworkManager.ConnectionApprovalRequest { Payload = new byte[] { 2, 0 }, ClientNetworkId = 9 };
            Assert.Null(Record.Exception(() => network.ConnectionApprovalCallback(request, response)));
            Assert.False(response.Approved);

            // Initialising the approval with null leaves no listed ids, and then every client is
            // approved.
            Object.FindObjectOfType<ServerConnectionApproval>().Initialize(null);
            var go = new GameObject("RawClient");
            go.AddComponent<UnityTransport>();
            var raw = go.AddComponent<NetworkManager>();
            raw.NetworkConfig.ConnectionData = new byte[] { 2, 0 };
            Assert.True(raw.StartClient());
            Assert.True(RunInRealTime(() => raw.IsConnectedClient || raw.ConnectionRefused));
            // The two-byte payload that was refused above is now approved.
            Assert.True(raw.IsConnectedClient);
        }

        [Fact]
        public void Discovery_reports_the_host_keeps_it_while_it_answers_and_drops_it_once_silent()
        {
            var application = StartApplication();
            var hostDiscovery = ((NetworkService)application.Scope.Container.Resolve<INetworkService>()).GetComponent<SimNetworkDiscovery>();
            // The workflow state is compared as a ushort because that is the type the response's
            // WorkflowState is checked against.
            var state = (ushort)application.Scope.Container.Resolve<IWorkflowService>().CurrentState;
            var discovery = StartClient(2).GetComponent<SimNetworkDiscovery>();
            var found = new List<(IPEndPoint EndPoint, DiscoveryResponseData Response)>();
            discovery.OnServerFound.AddListener((endPoint, response) => found.Add((endPoint, response)));
            var deleted = new List<IPAddress>();
            discovery.OnServerDeleted = new SimNetworkDiscovery.ServerRemovedEvent();
            // Each IP address the discovery drops is recorded in order.
            discovery.OnServerDeleted.AddListener(deleted.Add);

            // Waits in real time for the first host answer.
            Assert.True(RunInRealTime(() => found.Count > 0));
            Assert.Equal(IPAddress.Loopback, found[0].EndPoint.Address);
            Assert.Equal(7777, found[0].Response.Port);
            Assert.Equal(Dns.GetHostName(), found[0].Response.ServerName);
            // The response carries the host's game port, this machine's DNS host name and the
            // current workflow state.
            Assert.Equal(state, found[0].Response.WorkflowState);

            // Twice broadcastInterval of game time while the host answers: it stays.
            for (var i = 0; i < 300; i++)
            {
                Engine.RunFrame();
                Thread.Sleep(1);
            }
            Assert.Empty(deleted);
            Assert.True(discovery.DiscoveredServers.ContainsKey(IPAddress.Loopback));

            // Once the host stops answering, the client must drop it within 400 frames and remove
            // its entry from DiscoveredServers.
            hostDiscovery.StopDiscovery();
            Assert.True(Engine.RunUntil(() => deleted.Count > 0, 400));
            Assert.Equal(new[] { IPAddress.Loopback }, deleted);
            Assert.Empty(discovery.DiscoveredServers);
        }

        [Fact]
        public void Discovery_response_sends_port_name_and_state_in_that_order_but_not_its_time_stamp()
        {
            // The non-ASCII name checks that the string round-trips. LastTimeStamp is set so that
            // a zero after reading shows it was not written.
            var sent = new DiscoveryResponseData { Port = 7790, ServerName = "sim-ä", WorkflowState = 6, LastTimeStamp = 42 };
            var bytes = NetworkSerialization.Serialize(sent);

            var received = NetworkSerialization.Deserialize<DiscoveryResponseData>(bytes);
            Assert.Equal(7790, received.Port);
            Assert.Equal("sim-ä", received.ServerName);
            Assert.Equal(6, received.WorkflowState);
            Assert.Equal(0, received.LastTimeStamp);

            var reader = new BufferSerializerReader(bytes);
            ushort port = 0, state = 0;
            string name = null;
            reader.SerializeValue(ref port);
            reader.SerializeValue(ref name);
            reader.SerializeValue(ref state);
            // Reading port, name and state by hand consumes every byte, so the time stamp takes no
            // space in the payload.
            Assert.Equal((7790, "sim-ä", 6, 0), ((int)port, name, (int)state, reader.Remaining));
        }

        [Fact]
        public void Players_and_avatars_are_collected_while_spawned_and_only_owned_avatars_keep_camera_and_listener()
        {
            var hostGo = new GameObject("Host");
            // A separate host on port 7791, independent of the application's network service.
            hostGo.AddComponent<UnityTransport>().SetConnectionData("127.0.0.1", 7791);
            Assert.True(hostGo.AddComponent<NetworkManager>().StartHost());
            var players = ScriptableObject.CreateInstance<PersistentPlayerRuntimeCollection>();
            var avatars = ScriptableObject.CreateInstance<ClientPlayerAvatarRuntimeCollection>();

            var other = SpawnPlayer(5, players, avatars);
            // ServerClientId is the host's own client id, so this avatar is the locally owned one.
            var own = SpawnPlayer(NetworkManager.ServerClientId, players, avatars);
            Assert.True(players.TryGetPlayer(5, out var found) && found == other.GetComponent<PersistentPlayer>());
            Assert.True(players.TryGetPlayer(NetworkManager.ServerClientId, out found) && found == own.GetComponent<PersistentPlayer>());
            Assert.False(players.TryGetPlayer(6, out found));
            Assert.Null(found);
            // The avatars are collected in spawn order.
            Assert.Equal(new[] { other.GetComponent<ClientPlayerAvatar>(), own.GetComponent<ClientPlayerAvatar>() }, avatars.Items);
            Assert.False(other.GetComponent<Camera>().enabled || other.GetComponent<AudioListener>().enabled);
            Assert.True(own.GetComponent<Camera>().enabled && own.GetComponent<AudioListener>().enabled);

            // Despawning without destroying still removes the player and its avatar from both
            // collections.
            other.GetComponent<NetworkObject>().Despawn(destroy: false);
            Assert.False(players.TryGetPlayer(5, out _));
            Assert.Equal(new[] { own.GetComponent<ClientPlayerAvatar>() }, avatars.Items);

            // The behaviour destroyed while its object stays spawned.
            Object.Destroy(own.GetComponent<PersistentPlayer>());
            // Object.Destroy takes effect at the end of the frame, so a frame has to run before
            // the collection is checked.
            Engine.RunFrame();
            Assert.True(own.GetComponent<NetworkObject>().IsSpawned);
            Assert.Empty(players.Items);
        }

        [Fact]
        public void Avatar_registry_gives_indexed_and_random_avatars_and_null_when_it_has_none()
        {
            var registry = ScriptableObject.CreateInstance<AvatarRegistry>();
            // Scenes.Set writes the private avatar array by field name. Both null and empty arrays
            // must give null and not throw.
            Scenes.Set(registry, "m_Avatars", null);
            Assert.Null(registry.GetRandomAvatar());
            Assert.Null(registry.GetAvatar(0));
            Scenes.Set(registry, "m_Avatars", new NetworkAvatar[0]);
            Assert.Null(registry.GetRandomAvatar());
            Assert.Null(registry.GetAvatar(0));

            var avatars = new[] { ScriptableObject.CreateInstance<NetworkAvatar>(), ScriptableObject.CreateInstance<NetworkAvatar>() };
            Scenes.Set(registry, "m_Avatars", avatars);
            Assert.Same(avatars[1], registry.GetAvatar(1));
            var drawn = new HashSet<NetworkAvatar>();
            // A hundred draws from two avatars must return both, so neither index is skipped.
            for (var i = 0; i < 100; i++) drawn.Add(registry.GetRandomAvatar());
            Assert.Equal(new HashSet<NetworkAvatar>(avatars), drawn);
        }

        /// <summary>
        /// A client NetworkService built as the application's prefab, reading a CLIENT SessionInfo.xml
        /// with this connection id from a temp folder, and initialised. Its port is not the host's:
        /// the port comes from discovery.
        /// </summary>
        private NetworkService StartClient(int connectionId)
        {
            // A GUID name keeps each client's folder separate from other clients and other runs.
            var folder = Path.Combine(Path.GetTempPath(), "dalvovo-" + Guid.NewGuid().ToString("N"));
            _folders.Add(folder);
            Directory.CreateDirectory(Path.Combine(folder, "configuration"));
            // The file's port 7799 is not the host's 7777. A client that connects at all must
            // therefore take the port from the discovery response.
            File.WriteAllText(Path.Combine(folder, "configuration", "SessionInfo.xml"),
                "<SessionInfo><NetworkConnectionType>CLIENT</NetworkConnectionType>" +
                $"<NetworkConnectionId>{connectionId}</NetworkConnectionId><Port>7799</Port></SessionInfo>");
            // The data path must point at the temp folder before SessionManager.Initialize runs,
            // so that the session manager reads this client's file.
            Application.dataPath = folder;
            var sessionManager = new SessionManager();
            sessionManager.Initialize();

            var go = new GameObject("ClientNetworkService");
            var transport = go.AddComponent<UnityTransport>();
            var network = go.AddComponent<NetworkService>();
            // The NetworkManager is told to use the transport added to the same object.
            network.NetworkConfig.NetworkTransport = transport;
            go.AddComponent<SimNetworkDiscovery>();
            network._clientConnectionApproval = Engine.NewPrefab("ClientConnectionApproval").AddComponent<ClientConnectionApproval>();
            // Dependencies are set before GlobalInitialization, which uses the session info and
            // workflow service.
            network.ResolveDependencies(sessionManager, new WorkflowService());
            network.GlobalInitialization();
            return network;
        }

        /// <summary>
        /// Connects to the first server found, as Program.Connect does, until approved or refused.
        /// </summary>
        private static void ConnectOnDiscovery(NetworkService client)
        {
            var discovery = client.GetComponent<SimNetworkDiscovery>();
            var connecting = false;
            discovery.OnServerFound.AddListener((endPoint, response) =>
            {
                // Discovery can report the host more than once. The flag makes sure only the first
                // answer starts the client.
                if (connecting) return;
                connecting = true;
                discovery.SetConnectionDataAndStartClient(new KeyValuePair<IPAddress, DiscoveryResponseData>(endPoint.Address, response));
            });
            // Returns once the client is approved or refused; the assert fails if neither happens
            // in time.
            Assert.True(RunInRealTime(() => client.IsConnectedClient || client.ConnectionRefused));
        }

        private static GameObject SpawnPlayer(ulong owner, PersistentPlayerRuntimeCollection players, ClientPlayerAvatarRuntimeCollection avatars)
        {
            var go = new GameObject("Player");
            // Both behaviours get their runtime collections written into private fields, so
            // spawning registers them there.
            Scenes.Set(go.AddComponent<PersistentPlayer>(), "m_PersistentPlayerRuntimeCollection", players);
            Scenes.Set(go.AddComponent<ClientPlayerAvatar>(), "m_PlayerAvatars", avatars);
            var controller = go.AddComponent<ComponentsAvatarController>();
            controller.Camera = go.AddComponent<Camera>();
            controller.Listener = go.AddComponent<AudioListener>();
            // The NetworkObject is one this code does not add. Spawning it with ownership decides
            // whether the avatar is locally owned.
            go.GetComponent<NetworkObject>().SpawnWithOwnership(owner);
            return go;
        }

        /// <summary>
        /// Runs up to maxFrames frames with 10 ms sleeps, about five seconds of real time by
        /// default, so socket traffic can arrive between frames. The condition is checked again at
        /// the end so that the last frame counts.
        /// </summary>
        private static bool RunInRealTime(Func<bool> done, int maxFrames = 500)
        {
            for (var i = 0; i < maxFrames && !done(); i++)
            {
                Engine.RunFrame();
                Thread.Sleep(10);
            }
            return done();
        }
    }
}
