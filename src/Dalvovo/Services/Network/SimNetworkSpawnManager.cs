using Unity.Netcode;
using UnityEngine;

namespace Dalvovo.Services.Network
{
    public class SimNetworkSpawnManager
    {
        private SimNetworkSpawnManager _spawnManager;

        public SimNetworkSpawnManager(SimNetworkSpawnManager spawnManager)
        {
            this._spawnManager = spawnManager;
        }

        internal GameObject Spawn(ulong clientId, GameObject prefab)
        {
            prefab.GetComponent<NetworkObject>().Spawn(destroyWithScene:true);
            return prefab;
        }
    }
}
