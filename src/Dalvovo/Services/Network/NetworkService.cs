/*
 * Runs the Netcode NetworkManager as the session's network service. GlobalInitialization reads the
 * mode and port from the SessionManager's session info, starts LAN discovery as server or client,
 * and then starts the network node. A host subscribes to its own server-started event, calls
 * StartHost and spawns a ServerConnectionApproval that checks client payloads. A client only
 * instantiates a ClientConnectionApproval that writes its connection id into the payload. The
 * scene and spawn wrappers exist only after the host's server has started.
 */
using System;
using UnityEngine;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using Dalvovo.Session;
using VContainer;
using Dalvovo.Services.Workflow;

namespace Dalvovo.Services.Network
{
    public class NetworkService : NetworkManager, INetworkService
    {
        private SessionManager _sessionManager;
        private IWorkflowService _workflowService;
        private SimNetworkDiscovery _networkDiscovery;
        private SimNetworkSceneManager _networkSceneManager;
        private SimNetworkSpawnManager _networkSpawnManager;

        public ServerConnectionApproval _serverConnectionApproval;
        public ClientConnectionApproval _clientConnectionApproval;

        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }
        public NETWORK_MODE NetworkMode { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        public SimNetworkSceneManager NetworkSceneManager => _networkSceneManager;
        public new SimNetworkSpawnManager SpawnManager => _networkSpawnManager;

        /// <summary>
        /// Lets callers that use the interface subscribe directly to the base NetworkManager's
        /// server-started event.
        /// </summary>
        event Action INetworkService.OnServerStarted
        {
            add => base.OnServerStarted += value;
            remove => base.OnServerStarted -= value;
        }

        /// <summary>
        /// Called by VContainer; GlobalInitialization relies on both dependencies, so injection has
        /// to happen first.
        /// </summary>
        [Inject]
        public void ResolveDependencies(SessionManager sessionManager,IWorkflowService workflowService)
        {
            _sessionManager = sessionManager;
            _workflowService = workflowService;
        }

        public void GlobalInitialization()
        {
            NetworkConnectionMode();
            SetUnityTransportInfo();
           
            StartDiscovery();
            StartNetwork();

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        private void NetworkConnectionMode()
        {
            string mode = _sessionManager.SessionInfo.NetworkConnectionType;
            // The setting is upper-cased before parsing, so host becomes HOST. Enum.Parse throws
            // for a name outside NETWORK_MODE, and a null setting throws before parsing.
            NetworkMode = (NETWORK_MODE)Enum.Parse(typeof(NETWORK_MODE), mode.ToUpper());
        }

        private void SetUnityTransportInfo()
        {
            UnityTransport transport = (UnityTransport)NetworkConfig.NetworkTransport;
            // A non-numeric port falls back to 7777. The ushort cast keeps only the low 16 bits,
            // so 70000 becomes 4464.
            if (int.TryParse(_sessionManager.SessionInfo.Port, out int port))
            {
                transport.ConnectionData.Port = (ushort)port;
            }
            else
            {
                transport.ConnectionData.Port = 7777;
            }
            Debug.Log($"NetworkManager set address to [{transport.ConnectionData.Address}:{transport.ConnectionData.Port}]");
        }

        private void StartDiscovery()
        {
            _networkDiscovery = GetComponent<SimNetworkDiscovery>();
            // A discovery component whose didStart is already true is left as it is, with no
            // second Initialize or start.
            if(_networkDiscovery.didStart) return;

            _networkDiscovery.Initialize(this, _workflowService);
            // Modes other than HOST and CLIENT start no discovery, and StartNetwork likewise
            // starts no node for them.
            switch (NetworkMode)
            {
                case NETWORK_MODE.HOST:
                    _networkDiscovery.StartServer();
                    break;
                case NETWORK_MODE.CLIENT:
                    _networkDiscovery.StartClient();
                    break;
                default:
                    break;
            }
        }

        public void StartNetwork()
        {
            if (NetworkMode == NETWORK_MODE.HOST)
            {
                Debug.Log("StartNetwork -> Starting HOST node");
                InitializeHost();
            }
            else if (NetworkMode == NETWORK_MODE.CLIENT)
            {
                Debug.Log("StartNetwork -> Starting CLIENT node");
                InitializeClient();
            }
        }

        private void OnDestroy()
        {
            base.Shutdown();
        }

        /// <summary>
        /// _networkSpawnManager is assigned only in OnServerStartedCallback, so this needs the
        /// host's server to have started; ownership goes to the server's client id.
        /// </summary>
        public void Spawn(GameObject prefab, Action<GameObject> onSpawn)
        {
            GameObject spawnedObject = _networkSpawnManager.Spawn(ServerClientId, prefab);
            onSpawn?.Invoke(spawnedObject);
        }

        #region Client
        private void InitializeClient()
        {
            InstantiateClientConnectionApproval();
        }

        private void InstantiateClientConnectionApproval()
        {
            // Initialize has to run before the client is started, because the payload is locked
            // once the manager is listening.
            var clientConnApproval = Instantiate(_clientConnectionApproval);
            clientConnApproval.Initialize(_sessionManager.SessionInfo.NetworkConnectionId);
        }

        #endregion

        #region Server
        private void InitializeHost()
        {
            // Subscribing before StartHost means the handler is already in place when the
            // server-started event fires.
            OnServerStarted += OnServerStartedCallback;
            StartHost();
            InstantiateServerConnectionApproval();
        }

        private void OnServerStartedCallback()
        {
            _networkSceneManager = new SimNetworkSceneManager(SceneManager);
            _networkSpawnManager = new SimNetworkSpawnManager(base.SpawnManager);
        }

        private void InstantiateServerConnectionApproval()
        {
            // Spawned with ownership by the local host client and kept across scene loads; its
            // OnNetworkSpawn installs the callback that checks client connection ids.
            var serverConnApproval = Instantiate(_serverConnectionApproval);
            serverConnApproval.Initialize(_sessionManager.SessionInfo.NetworkConnections);
            var networkObject = serverConnApproval.GetComponent<NetworkObject>();
            networkObject.SpawnWithOwnership(LocalClientId,true);
            DontDestroyOnLoad(networkObject);
        }

        #endregion
    }
}
