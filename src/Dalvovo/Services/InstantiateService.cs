/*
 * Creates GameObjects from prefabs through the dependency container, so the new instance's
 * injected members are resolved. A prefab carrying a NetworkObject is also spawned through the
 * network service, and the caller's callback runs once that spawn reports back. Any other prefab
 * gets its callback immediately after instantiation. The service has no setup and is ready as soon
 * as InitializeInScene runs.
 */
using System;
using Dalvovo.Configuration;
using Dalvovo.Services.Network;
using Unity.Netcode;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Services
{
    public class InstantiateService : IInstantiateService
    {
        private IObjectResolver _container;
        private ConfigurationManager _configurationManager;
        private INetworkService _networkService;
        private IAssetsService _assetsService;
        private Action<GameObject> _onSpawn;
        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        #region DI
        [Inject]
        // ReSharper disable once UnusedMember.Local
        // ReSharper disable once ParameterHidesMember
        private void Resolve(IObjectResolver container, 
            ConfigurationManager configurationManager,
            INetworkService networkService,
            IAssetsService assetService)
        {
            _container = container;
            _configurationManager = configurationManager;
            _networkService = networkService;
            _assetsService = assetService;
        }

        #endregion DI

        #region SceneMethods

        public void InitializeInScene()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }
        
        public void FinalizeInScene()
        {
        }

        #endregion SceneMethods

        public void Create(GameObject prefab, Action<GameObject> onSpawn)
        {
            // Only the latest callback is kept: a Create call made before an earlier network spawn
            // reports back replaces it, and OnNetSpawn then invokes the newer one.
            _onSpawn = onSpawn;
            // The choice is made on the prefab's root object only; a NetworkObject on a child does
            // not count.
            if (prefab.GetComponent<NetworkObject>() != null)
            {
                NetSpawn(prefab);
                return;
            }

            SpawnPrefab(prefab);
        }

        private void NetSpawn(GameObject prefab)
        {
            // The container's Instantiate injects dependencies into the new object before it is
            // handed to the network spawn.
            var go = _container.Instantiate(prefab);
            
            _networkService.Spawn(go, OnNetSpawn);
        }

        private void OnNetSpawn(GameObject go)
        {
            _onSpawn?.Invoke(go);
        }

        private void SpawnPrefab(GameObject prefab)
        {
            GameObject go = _container.Instantiate(prefab);

            // The non-network path is synchronous, so the callback runs before Create returns.
            _onSpawn?.Invoke(go);
        }
    }
}
