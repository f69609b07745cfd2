// Loopback-only stand-in for the networking library's discovery component (NetworkDiscovery), written
// from the project's calls: UDP on 127.0.0.1 at Port. The socket is polled once a frame on the main
// thread, so ProcessBroadcast and ResponseReceived run inside engine frames.
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace Unity.Netcode
{
    public abstract class NetworkDiscovery<TBroadcast, TResponse> : MonoBehaviour
        where TBroadcast : INetworkSerializable, new()
        where TResponse : INetworkSerializable, new()
    {
        private const byte BroadcastMessage = 1;
        private const byte ResponseMessage = 2;
        private const int MaxDatagramsPerPoll = 64;

        /// <summary>
        /// The server listens on 127.0.0.1 at this port; the client sends its broadcasts there.
        /// </summary>
        public ushort Port = 47777;

        private Socket _socket;
        private readonly byte[] _receiveBuffer = new byte[64 * 1024];
        private bool _polling;

        public bool IsRunning { get; private set; }
        public bool IsServer { get; private set; }
        public bool IsClient { get; private set; }

        /// <summary>
        /// True once StartServer or StartClient has run; it stays true after StopDiscovery.
        /// </summary>
        public bool didStart { get; private set; }

        public void StartServer() => StartDiscovery(server: true);

        public void StartClient() => StartDiscovery(server: false);

        /// <summary>
        /// Client only: sends the broadcast to 127.0.0.1 at Port; each answer comes to ResponseReceived.
        /// </summary>
        public void ClientBroadcast(TBroadcast broadcast)
        {
            if (!IsRunning || !IsClient)
            {
                Debug.LogError("NetworkDiscovery: start the client before broadcasting");
                return;
            }
            Send(BroadcastMessage, NetworkSerialization.Serialize(broadcast), new IPEndPoint(IPAddress.Loopback, Port));
        }

        public void StopDiscovery()
        {
            if (_polling)
            {
                Engine.FrameStarted -= Poll;
                _polling = false;
            }
            if (_socket != null)
            {
                _socket.Dispose();
                _socket = null;
            }
            IsRunning = false;
            IsServer = false;
            IsClient = false;
        }

        /// <summary>
        /// Server side: true to answer the sender with the response.
        /// </summary>
        protected abstract bool ProcessBroadcast(IPEndPoint sender, TBroadcast broadcast, out TResponse response);

        protected abstract void ResponseReceived(IPEndPoint sender, TResponse response);

        private void OnDestroy() => StopDiscovery();

        private void StartDiscovery(bool server)
        {
            StopDiscovery();
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            try
            {
                socket.Bind(new IPEndPoint(IPAddress.Loopback, server ? Port : (ushort)0));
            }
            catch (SocketException e)
            {
                socket.Dispose();
                Debug.LogError($"NetworkDiscovery: cannot bind 127.0.0.1:{(server ? Port : 0)}: {e.Message}");
                return;
            }
            _socket = socket;
            IsServer = server;
            IsClient = !server;
            IsRunning = true;
            didStart = true;
            Engine.FrameStarted += Poll;
            _polling = true;
        }

        private void Poll()
        {
            if (this == null)
            {
                StopDiscovery();
                return;
            }
            for (var i = 0; i < MaxDatagramsPerPoll && _socket != null; i++)
            {
                EndPoint from = new IPEndPoint(IPAddress.Loopback, 0);
                int length;
                try
                {
                    if (!_socket.Poll(0, SelectMode.SelectRead)) return;
                    length = _socket.ReceiveFrom(_receiveBuffer, ref from);
                }
                catch (SocketException)
                {
                    continue;
                }
                var sender = (IPEndPoint)from;
                if (length < 1 || !sender.Address.Equals(IPAddress.Loopback)) continue;
                try
                {
                    Handle(_receiveBuffer[0], sender, length);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private void Handle(byte type, IPEndPoint sender, int length)
        {
            if (IsServer && type == BroadcastMessage)
            {
                TBroadcast broadcast;
                if (!TryRead(length, out broadcast)) return;
                if (ProcessBroadcast(sender, broadcast, out var response) && IsServer)
                    Send(ResponseMessage, NetworkSerialization.Serialize(response), sender);
            }
            else if (IsClient && type == ResponseMessage)
            {
                TResponse response;
                if (!TryRead(length, out response)) return;
                ResponseReceived(sender, response);
            }
        }

        private bool TryRead<T>(int length, out T value) where T : INetworkSerializable, new()
        {
            try
            {
                value = NetworkSerialization.Deserialize<T>(_receiveBuffer, 1, length - 1);
                return true;
            }
            catch (InvalidOperationException)
            {
                value = default;
                return false;
            }
        }

        private void Send(byte type, byte[] payload, IPEndPoint to)
        {
            if (_socket == null || !to.Address.Equals(IPAddress.Loopback)) return;
            var datagram = new byte[payload.Length + 1];
            datagram[0] = type;
            Array.Copy(payload, 0, datagram, 1, payload.Length);
            try
            {
                _socket.SendTo(datagram, to);
            }
            catch (SocketException e)
            {
                Debug.LogError($"NetworkDiscovery: cannot send to {to}: {e.Message}");
            }
        }
    }
}
