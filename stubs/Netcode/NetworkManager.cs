// Loopback-only stand-in for the networking library (Unity Netcode), written from the project's calls:
// the manager. A host listens on 127.0.0.1 (TCP) at its transport's port; a client connects there and
// sends its connection data; the host's approval callback decides. Sockets are polled once a frame on
// the main thread, so every callback runs inside an engine frame.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using Unity.Netcode.Transports.UTP;
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkManager : MonoBehaviour
    {
        public const ulong ServerClientId = 0;

        private const int MaxAcceptsPerPoll = 16;
        private const int MaxConnections = 64;

        private static readonly List<NetworkManager> _running = new List<NetworkManager>();
        private static NetworkManager _singleton;

        public NetworkConfig NetworkConfig = new NetworkConfig();

        private NetworkSceneManager _sceneManager;
        private NetworkSpawnManager _spawnManager;
        private Socket _listener;
        private readonly List<LoopbackConnection> _connections = new List<LoopbackConnection>();
        private readonly List<ulong> _connectedClientsIds = new List<ulong>();
        private LoopbackConnection _toServer;
        private ulong _nextClientId = 1;
        private bool _polling;

        public struct ConnectionApprovalRequest
        {
            public byte[] Payload;
            public ulong ClientNetworkId;
        }

        public class ConnectionApprovalResponse
        {
            public bool Approved;
            public bool CreatePlayerObject;
            public string Reason;
        }

        /// <summary>
        /// The last manager enabled (OnEnable) or picked with SetSingleton; a start sets it only when it
        /// is null or destroyed.
        /// </summary>
        public static NetworkManager Singleton => _singleton;

        public event Action OnServerStarted;
        public event Action<ulong> OnClientConnectedCallback;
        public event Action<ulong> OnClientDisconnectCallback;

        /// <summary>
        /// Decides on each client's connection data on the host; with none set, every client is approved.
        /// </summary>
        public Action<ConnectionApprovalRequest, ConnectionApprovalResponse> ConnectionApprovalCallback { get; set; }

        public bool IsServer { get; private set; }
        public bool IsClient { get; private set; }
        public bool IsHost => IsServer && IsClient;
        public bool IsListening { get; private set; }

        /// <summary>
        /// True on a host, and on a client once the host has approved it.
        /// </summary>
        public bool IsConnectedClient { get; private set; }

        /// <summary>
        /// Host-facing: true when the host's approval callback refused this client.
        /// </summary>
        public bool ConnectionRefused { get; private set; }

        /// <summary>
        /// Why the client was refused or lost its connection (the response's Reason when the host gave one).
        /// </summary>
        public string DisconnectReason { get; private set; }

        public ulong LocalClientId { get; private set; }

        /// <summary>
        /// On the host: itself (0) and each approved client still connected.
        /// </summary>
        public IReadOnlyList<ulong> ConnectedClientsIds => _connectedClientsIds;

        public NetworkSceneManager SceneManager => _sceneManager;
        public NetworkSpawnManager SpawnManager => _spawnManager;

        public void SetSingleton() => _singleton = this;

        private void OnEnable() => SetSingleton();

        private void OnDestroy()
        {
            Shutdown();
            if (ReferenceEquals(_singleton, this)) _singleton = null;
        }

        public bool StartHost()
        {
            var transport = TransportToStart();
            if (transport == null) return false;
            var port = transport.ConnectionData.Port;
            try
            {
                _listener = LoopbackConnection.Listen(port);
            }
            catch (SocketException e)
            {
                Debug.LogError($"NetworkManager: cannot listen on 127.0.0.1:{port}: {e.Message}");
                return false;
            }
            Debug.Log($"NetworkManager: host listening on 127.0.0.1:{port}");
            _nextClientId = 1;
            _connectedClientsIds.Clear();
            _connectedClientsIds.Add(ServerClientId);
            LocalClientId = ServerClientId;
            ConnectionRefused = false;
            DisconnectReason = null;
            IsServer = true;
            IsClient = true;
            IsListening = true;
            IsConnectedClient = true;
            BeginSession();
            OnServerStarted?.Invoke();
            OnClientConnectedCallback?.Invoke(ServerClientId);
            return true;
        }

        /// <summary>
        /// Connects to the transport's address and port (127.0.0.1 only) and sends NetworkConfig.ConnectionData;
        /// the answer comes in a later frame: IsConnectedClient and OnClientConnectedCallback when approved,
        /// ConnectionRefused and OnClientDisconnectCallback when refused.
        /// </summary>
        public bool StartClient()
        {
            var transport = TransportToStart();
            if (transport == null) return false;
            var address = transport.ConnectionData.Address;
            var port = transport.ConnectionData.Port;
            ConnectionRefused = false;
            DisconnectReason = null;
            if (LoopbackConnection.LoopbackEndPoint(address, port) == null)
            {
                DisconnectReason = $"only 127.0.0.1 is reachable, not {address}";
                Debug.LogError($"NetworkManager: {DisconnectReason}");
                return false;
            }
            _toServer = LoopbackConnection.Connect(port, out var error);
            if (_toServer == null)
            {
                DisconnectReason = $"cannot connect to 127.0.0.1:{port}: {error}";
                Debug.LogError($"NetworkManager: {DisconnectReason}");
                return false;
            }
            Debug.Log($"NetworkManager: client connecting to 127.0.0.1:{port}");
            _toServer.Send(NetworkConfig.ConnectionData ?? new byte[0]);
            _connectedClientsIds.Clear();
            LocalClientId = ServerClientId;
            IsServer = false;
            IsClient = true;
            IsListening = true;
            IsConnectedClient = false;
            BeginSession();
            return true;
        }

        /// <summary>
        /// Despawns what this manager spawned, closes every socket and stops.
        /// </summary>
        public void Shutdown()
        {
            if (_polling)
            {
                Engine.FrameStarted -= Poll;
                _polling = false;
            }
            _running.Remove(this);
            if (_spawnManager != null) _spawnManager.DespawnAll();
            if (_listener != null)
            {
                _listener.Dispose();
                _listener = null;
            }
            foreach (var connection in _connections) connection.Close();
            _connections.Clear();
            if (_toServer != null)
            {
                _toServer.Close();
                _toServer = null;
            }
            _connectedClientsIds.Clear();
            IsServer = false;
            IsClient = false;
            IsListening = false;
            IsConnectedClient = false;
        }

        /// <summary>
        /// The manager a spawn goes through: the Singleton if it is a server, else a running server.
        /// </summary>
        internal static NetworkManager FindServer()
        {
            if (_singleton != null && _singleton.IsServer) return _singleton;
            foreach (var manager in _running)
            {
                if (manager != null && manager.IsServer) return manager;
            }
            return null;
        }

        /// <summary>
        /// The transport to start with, or null (logged) while running or when there is none.
        /// </summary>
        private UnityTransport TransportToStart()
        {
            if (IsListening)
            {
                Debug.LogError("NetworkManager: already running; call Shutdown first.");
                return null;
            }
            var transport = Transport();
            if (transport == null)
                Debug.LogError("NetworkManager: no UnityTransport in NetworkConfig.NetworkTransport or on the GameObject.");
            return transport;
        }

        private UnityTransport Transport()
        {
            var transport = NetworkConfig.NetworkTransport as UnityTransport;
            if (transport == null)
            {
                transport = GetComponent<UnityTransport>();
                if (transport != null) NetworkConfig.NetworkTransport = transport;
            }
            return transport;
        }

        private void BeginSession()
        {
            if (_singleton == null) SetSingleton();
            _running.Add(this);
            _sceneManager = new NetworkSceneManager(this);
            _spawnManager = new NetworkSpawnManager(this);
            if (!_polling)
            {
                Engine.FrameStarted += Poll;
                _polling = true;
            }
        }

        private void Poll()
        {
            if (this == null)
            {
                Shutdown();
                return;
            }
            try
            {
                if (_listener != null) PollServer();
                if (_toServer != null) PollClient();
                if (_sceneManager != null && IsListening) _sceneManager.Poll();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private void PollServer()
        {
            for (var i = 0; i < MaxAcceptsPerPoll && _listener != null; i++)
            {
                var connection = LoopbackConnection.TryAccept(_listener);
                if (connection == null) break;
                if (_connections.Count >= MaxConnections)
                {
                    connection.Close();
                    continue;
                }
                _connections.Add(connection);
            }
            foreach (var connection in _connections.ToArray())
            {
                if (_listener == null) return;
                if (!connection.Approved && connection.TryReceive(out var payload)) Approve(connection, payload);
                else if (connection.Approved) Drain(connection);
                if (connection.IsClosed)
                {
                    _connections.Remove(connection);
                    if (connection.Approved && _connectedClientsIds.Remove(connection.ClientId))
                        OnClientDisconnectCallback?.Invoke(connection.ClientId);
                }
            }
        }

        private void Approve(LoopbackConnection connection, byte[] payload)
        {
            var clientId = _nextClientId++;
            var request = new ConnectionApprovalRequest { Payload = payload, ClientNetworkId = clientId };
            var response = new ConnectionApprovalResponse();
            // NetworkConfig in this stub has no ConnectionApproval switch, so a callback that is
            // set is always asked, whereas Netcode asks it only when
            // NetworkConfig.ConnectionApproval is true.
            if (ConnectionApprovalCallback == null)
            {
                response.Approved = true;
                // CreatePlayerObject is never read in this stub, so an approved client gets no
                // player object, unlike Netcode, which spawns the configured player prefab when
                // there is one.
                response.CreatePlayerObject = true;
            }
            else
            {
                try
                {
                    ConnectionApprovalCallback(request, response);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    response.Approved = false;
                }
            }
            var reason = Encoding.UTF8.GetBytes(response.Reason ?? "");
            var answer = new byte[9 + reason.Length];
            answer[0] = response.Approved ? (byte)1 : (byte)0;
            BinaryPrimitives.WriteUInt64LittleEndian(new Span<byte>(answer, 1, 8), clientId);
            Array.Copy(reason, 0, answer, 9, reason.Length);
            connection.Send(answer);
            if (!response.Approved)
            {
                Debug.Log($"NetworkManager: client {clientId} refused");
                connection.Close();
                return;
            }
            connection.Approved = true;
            connection.ClientId = clientId;
            _connectedClientsIds.Add(clientId);
            Debug.Log($"NetworkManager: client {clientId} approved");
            OnClientConnectedCallback?.Invoke(clientId);
        }

        private void PollClient()
        {
            if (!IsConnectedClient && _toServer.TryReceive(out var answer))
            {
                if (answer.Length < 9)
                {
                    Disconnect("the host sent a malformed answer", refused: false);
                    return;
                }
                var clientId = BinaryPrimitives.ReadUInt64LittleEndian(new ReadOnlySpan<byte>(answer, 1, 8));
                var reason = Encoding.UTF8.GetString(answer, 9, answer.Length - 9);
                if (answer[0] == 0)
                {
                    Disconnect(reason.Length > 0 ? reason : "refused by the host's connection approval", refused: true);
                    return;
                }
                LocalClientId = clientId;
                IsConnectedClient = true;
                Debug.Log($"NetworkManager: connected as client {clientId}");
                OnClientConnectedCallback?.Invoke(clientId);
                return;
            }
            if (IsConnectedClient) Drain(_toServer);
            if (_toServer != null && _toServer.IsClosed)
                Disconnect(IsConnectedClient ? "the host closed the connection" : "the host closed the connection before answering", refused: false);
        }

        /// <summary>
        /// Nothing is sent after the approval answer; whatever comes is read and dropped.
        /// </summary>
        private static void Drain(LoopbackConnection connection)
        {
            // Netcode carries object spawns, RPCs and network variable updates over this
            // connection, and this stub replicates none of them.
            for (var i = 0; i < MaxAcceptsPerPoll && connection.TryReceive(out _); i++) { }
        }

        private void Disconnect(string reason, bool refused)
        {
            var clientId = LocalClientId;
            Shutdown();
            ConnectionRefused = refused;
            DisconnectReason = reason;
            Debug.Log($"NetworkManager: disconnected: {reason}");
            OnClientDisconnectCallback?.Invoke(clientId);
        }
    }
}
