// Loopback-only stand-in for the networking library (Unity Netcode), written from the project's calls:
// the spawn manager, which keeps the objects its manager has spawned.
using System.Collections.Generic;
using System.Linq;

namespace Unity.Netcode
{
    public class NetworkSpawnManager
    {
        private readonly Dictionary<ulong, NetworkObject> _spawnedObjects = new Dictionary<ulong, NetworkObject>();
        private ulong _nextObjectId = 1;

        internal NetworkSpawnManager(NetworkManager networkManager)
        {
            NetworkManager = networkManager;
        }

        public NetworkManager NetworkManager { get; }

        internal ulong Add(NetworkObject networkObject)
        {
            var id = _nextObjectId++;
            _spawnedObjects[id] = networkObject;
            return id;
        }

        internal void Remove(NetworkObject networkObject) => _spawnedObjects.Remove(networkObject.NetworkObjectId);

        internal void DespawnAll()
        {
            foreach (var networkObject in _spawnedObjects.Values.ToList()) networkObject.DespawnWithoutDestroying();
            _spawnedObjects.Clear();
        }
    }
}
