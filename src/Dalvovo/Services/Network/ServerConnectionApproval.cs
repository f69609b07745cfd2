/*
 * Checks joining clients on the server against the connection list from session info. The client
 * payload is read as a four-byte int connection id. Approved clients are recorded in a static map
 * from Netcode client id to connection id, which is seeded with the server at 0.
 */
using System;
using System.Collections.Generic;
using Dalvovo.Session;
using Unity.Netcode;
using UnityEngine;

namespace Dalvovo.Services.Network
{
    public class ServerConnectionApproval : NetworkBehaviour
    {
        private static Dictionary<ulong, int> connectionRuntimeCollection = new Dictionary<ulong, int> { { NetworkManager.ServerClientId, 0 } };
        private NetworkConnection[] _networkConnections;

        internal void Initialize(NetworkConnection[] networkConnections)
        {
            _networkConnections = networkConnections;
        }

        public override void OnNetworkSpawn()
        {
            // The map is static, so it is emptied on each spawn; only a server then re-adds itself
            // and takes over the approval callback.
            connectionRuntimeCollection.Clear();
            if (IsServer)
            {
                connectionRuntimeCollection[NetworkManager.ServerClientId] = 0;
                NetworkManager.ConnectionApprovalCallback = ConnectionApprovalCallback;
            }
        }

        private void ConnectionApprovalCallback(NetworkManager.ConnectionApprovalRequest request, NetworkManager.ConnectionApprovalResponse response)
        {
            // Without a connection list from Initialize, every client is approved and gets a
            // player object.
            if (_networkConnections == null)
            {
                response.Approved = true;
                response.CreatePlayerObject = true;
                return;
            }
            // Fewer than four bytes cannot hold the int written by ClientConnectionApproval, so
            // the client is rejected.
            if (request.Payload == null || request.Payload.Length < sizeof(int))
            {
                Debug.LogError("Client provided a network connection payload that is too short!");
                response.Approved = false;
                response.CreatePlayerObject = false;
                return;
            }
            int connectionId = BitConverter.ToInt32(request.Payload, 0);
            foreach (var item in _networkConnections)
            {
                if (item.NetworkConnectionId == connectionId)
                {
                    // TryAdd keeps the first connection id recorded for a client id.
                    connectionRuntimeCollection.TryAdd(request.ClientNetworkId, connectionId);
                    response.Approved = true;
                    response.CreatePlayerObject = true;
                    return;
                }
            }
            Debug.LogError($"Client provided network connection id of {connectionId} is not in sessionInfo.xml!");
        }
    }
}
