/*
 * Stores a client's connection id as the Netcode connection payload, which the server-side
 * approval reads before it accepts the client.
 */
using System;
using Unity.Gameplay.Configuration;
using Unity.Netcode;
using UnityEngine;

namespace Dalvovo.Services.Network
{
    public class ClientConnectionApproval : NetworkBehaviour
    {
       public AvatarRegistry avatarRegisty;

        internal void Initialize(int networkConnectionId)
        {
           SetClientPlayerPrefab(networkConnectionId);
        }

        public void SetClientPlayerPrefab(int networkConnectionId)
        {
            Debug.Log($"ClientConnectionHandler license {networkConnectionId}");
            // The payload is sent during the handshake, so once the manager is listening or this
            // object is spawned, the method only logs an error and keeps the old payload.
            if (NetworkManager.IsListening || IsSpawned)
            {
                Debug.LogError("This needs to be set this before connecting!");
                return;
            }
            // BitConverter writes the int as four bytes in machine byte order; for example, 5
            // becomes 05 00 00 00 on little-endian hardware.
            NetworkManager.NetworkConfig.ConnectionData = BitConverter.GetBytes(networkConnectionId);
        }
    }
}
