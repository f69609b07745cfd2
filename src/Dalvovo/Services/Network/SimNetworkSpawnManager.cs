/*
 * Spawns the given object's NetworkObject with ownership set to a client id and tied to its scene,
 * so it is destroyed when that scene unloads, and returns that same GameObject.
 */
using Unity.Netcode;
using UnityEngine;

namespace Dalvovo.Services.Network
{
    public class SimNetworkSpawnManager
    {
        private NetworkSpawnManager _spawnManager;

        public SimNetworkSpawnManager(NetworkSpawnManager spawnManager)
        {
            this._spawnManager = spawnManager;
        }

        internal GameObject Spawn(ulong clientId, GameObject prefab)
        {
            prefab.GetComponent<NetworkObject>().SpawnWithOwnership(clientId, destroyWithScene:true);
            return prefab;
        }
    }
}
