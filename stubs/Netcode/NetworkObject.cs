// Loopback-only stand-in for the networking library (Unity Netcode), written from the project's calls:
// the network object. Spawning only marks it spawned on the host's manager and calls OnNetworkSpawn on
// its behaviours; nothing is replicated to clients.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Netcode
{
    public sealed class NetworkObject : MonoBehaviour
    {
        private NetworkManager _networkManager;

        public ulong NetworkObjectId { get; private set; }
        public ulong OwnerClientId { get; private set; }
        public bool IsSpawned { get; private set; }
        public bool DestroyWithScene { get; set; }

        /// <summary>
        /// The manager that spawned it, or NetworkManager.Singleton before it is spawned.
        /// </summary>
        public NetworkManager NetworkManager => _networkManager != null ? _networkManager : NetworkManager.Singleton;

        public bool IsOwner => NetworkManager != null && OwnerClientId == NetworkManager.LocalClientId;

        public void Spawn(bool destroyWithScene = false) => SpawnWithOwnership(NetworkManager.ServerClientId, destroyWithScene);

        /// <summary>
        /// Server only: through the Singleton when it is a server, else through a running server in the process.
        /// </summary>
        public void SpawnWithOwnership(ulong clientId, bool destroyWithScene = false)
        {
            if (IsSpawned) throw new InvalidOperationException($"{name} is already spawned");
            var manager = NetworkManager.FindServer();
            if (manager == null) throw new InvalidOperationException("Only a running server can spawn NetworkObjects");
            _networkManager = manager;
            OwnerClientId = clientId;
            DestroyWithScene = destroyWithScene;
            NetworkObjectId = manager.SpawnManager.Add(this);
            IsSpawned = true;
            foreach (var behaviour in Behaviours())
            {
                try
                {
                    behaviour.OnNetworkSpawn();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public void Despawn(bool destroy = true)
        {
            if (!IsSpawned)
            {
                Debug.LogError($"{name} is not spawned");
                return;
            }
            DespawnWithoutDestroying();
            if (destroy) Destroy(gameObject);
        }

        internal void DespawnWithoutDestroying()
        {
            if (!IsSpawned) return;
            IsSpawned = false;
            if (_networkManager is object && _networkManager.SpawnManager != null) _networkManager.SpawnManager.Remove(this);
            foreach (var behaviour in Behaviours())
            {
                try
                {
                    behaviour.OnNetworkDespawn();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private void OnDestroy() => DespawnWithoutDestroying();

        /// <summary>
        /// The NetworkBehaviours on this object and its children that no nearer NetworkObject holds.
        /// </summary>
        private List<NetworkBehaviour> Behaviours()
        {
            var found = new List<NetworkBehaviour>();
            if (gameObject is null) return found;
            foreach (var behaviour in gameObject.GetComponentsInChildren<NetworkBehaviour>(true))
            {
                if (ReferenceEquals(Nearest(behaviour), this)) found.Add(behaviour);
            }
            return found;
        }

        internal static NetworkObject Nearest(Component component)
        {
            if (component is null || component.gameObject is null) return null;
            return component.GetComponentInParent<NetworkObject>();
        }
    }
}
