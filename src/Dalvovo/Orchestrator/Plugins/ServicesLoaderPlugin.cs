/*
 * Starts the injected scene services one at a time, in the order given by an injected list of
 * interface types. First it maps each listed interface to the first injected service implementing
 * it. It then starts the service for index 0 and waits for its ready or failed event before moving
 * on. Ready advances to the next type until the list is done, then reports initialized. Failure
 * stops the sequence. FinalizeInScene walks the same order backwards.
 */
using Dalvovo.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VContainer;

namespace Dalvovo.Orchestrator.Plugins
{
    public class ServicesLoaderPlugin : BaseOrchestratorPlugin, IServicesLoaderPlugin
    {
        /// <summary>
        /// Starts at -1 so the pre-increment in InitNextService reads index 0 first; afterwards it
        /// points at the service currently starting.
        /// </summary>
        private int _serviceIndex = -1;
        private Dictionary<Type, ISceneService> servicesMap = new Dictionary<Type, ISceneService>();
        private IReadOnlyList<ISceneService> _sceneServices;
        private IReadOnlyList<Type> _initializationServicesOrder;

        [Inject]
        // ReSharper disable once UnusedMember.Local
        private void Resolve(IReadOnlyList<ISceneService> sceneServices, IReadOnlyList<Type> initializationServicesOrder)
        {
            _sceneServices = sceneServices;
            _initializationServicesOrder = initializationServicesOrder;
        }

        public override void Initialize()
        {
            base.Initialize();
            LoadServicesMap();
            InitNextService();
        }

        private void LoadServicesMap()
        {
            foreach (var sceneService in _sceneServices)
            {
                foreach (var serviceInterface in sceneService.GetType().GetInterfaces())
                {
                    // Interfaces not in the order list are skipped, so only listed types can be
                    // looked up later.
                    if (_initializationServicesOrder.Contains(serviceInterface))
                    {
                        // When two services implement the same listed interface, the first one in
                        // the injected list keeps the slot.
                        if (!servicesMap.ContainsKey(serviceInterface))
                        {
                            Debug.Log($"{LogTag} Map [{serviceInterface}] -> [{sceneService}]");
                            servicesMap.Add(serviceInterface, sceneService);
                        }
                    }
                }
            }
        }

        private void InitNextService()
        {
            // Pre-increments and reads the next type: with a four-entry order the calls use
            // indices 0, 1, 2 and 3. The order list must be non-empty, since index 0 is read
            // without a check.
            if (servicesMap.TryGetValue(_initializationServicesOrder[++_serviceIndex], out ISceneService service) && service != null)
            {
                // Registro evento cuando termina el servicio
                service.OnServiceReady += OnServiceReady;
                service.OnServiceFailed += OnServiceFailed;
                // Handlers are attached before this call because services such as CameraService
                // raise OnServiceReady synchronously inside it.
                service.InitializeInScene();
            }
            else
            {
                if (service == null)
                {
                    Debug.LogError($"Service {_serviceIndex} is null");
                }
                else
                {
                    Debug.LogError($"Service [{_initializationServicesOrder[_serviceIndex]}] not found");
                }
                // A type with no mapped service stops the sequence here with a failure; later
                // types are never started.
                Failed(ErrorCodes.CODE_SCENE_ORCHESTRATOR_SERVICE_MAP_NOTFOUND, $"{LogTag} Service [{_initializationServicesOrder[_serviceIndex]}] not found");
            }
        }
        private void OnServiceReady(IService service)
        {
            Debug.Log($"{LogTag} Service:[{service.GetType()}] initialization completed in Scene ({_serviceIndex + 1}/{servicesMap.Count})");
            // Detaching before continuing keeps a repeated ready event from this service from
            // advancing the sequence twice.
            service.OnServiceReady -= OnServiceReady;
            service.OnServiceFailed -= OnServiceFailed;
            ContinueInitialization();
        }

        private void ContinueInitialization()
        {
            if (Finished())
            {
                Initialized();
            }
            else
            {
                InitNextService();
            }
        }

        /// <summary>
        /// On failure the sequence stops: no further service is started, Initialized is never
        /// called and the plugin reports the failure instead.
        /// </summary>
        private void OnServiceFailed(IService service, int groupcode, int errorcode, string reason)
        {
            service.OnServiceReady -= OnServiceReady;
            service.OnServiceFailed -= OnServiceFailed;
            Failed(ErrorCodes.CODE_SCENE_ORCHESTRATOR_SERVICE_NOT_INITIALIZED, reason);
        }

        private bool Finished()
        {
            // With four types, the index reaches 3 after the last service starts, and 3 + 1 >= 4
            // ends the sequence.
            return _serviceIndex + 1 >= _initializationServicesOrder.Count;
        }

        public override void Dispose()
        {
            // After this the map is null, so FinalizeInScene has to run before Dispose.
            servicesMap.Clear();
            servicesMap = null;
            _sceneServices = null;
            Disposed();
        }

        public void FinalizeInScene()
        {
            // Reverse order tears down later services before those they were started after; types
            // with no mapped service are skipped.
            for (int i = _initializationServicesOrder.Count - 1; i >= 0; i--)
            {
                if (servicesMap.TryGetValue(_initializationServicesOrder[i], out ISceneService service))
                {
                    Debug.Log($"{LogTag} Go to FinalizeInScene: {service.ServiceName}( {i} )");
                    service.FinalizeInScene();
                }
            }
        }
    }
}
