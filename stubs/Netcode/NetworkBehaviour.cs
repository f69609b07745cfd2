// Loopback-only stand-in for the networking library (Unity Netcode), written from the project's calls:
// the network behaviour, which reads its state from the nearest NetworkObject.
using UnityEngine;

namespace Unity.Netcode
{
    public abstract class NetworkBehaviour : MonoBehaviour
    {
        public NetworkObject NetworkObject => NetworkObject.Nearest(this);

        /// <summary>
        /// The manager that spawned the object, or NetworkManager.Singleton.
        /// </summary>
        public NetworkManager NetworkManager
        {
            get
            {
                var networkObject = NetworkObject;
                return networkObject != null ? networkObject.NetworkManager : NetworkManager.Singleton;
            }
        }

        public bool IsServer => NetworkManager != null && NetworkManager.IsServer;
        public bool IsClient => NetworkManager != null && NetworkManager.IsClient;
        public bool IsHost => NetworkManager != null && NetworkManager.IsHost;
        public bool IsSpawned => NetworkObject != null && NetworkObject.IsSpawned;
        public bool IsOwner => NetworkObject != null && NetworkObject.IsOwner;
        public ulong OwnerClientId => NetworkObject != null ? NetworkObject.OwnerClientId : NetworkManager.ServerClientId;
        public ulong NetworkObjectId => NetworkObject != null ? NetworkObject.NetworkObjectId : 0;

        public virtual void OnNetworkSpawn()
        {
        }

        public virtual void OnNetworkDespawn()
        {
        }

        public virtual void OnDestroy()
        {
        }
    }
}
