/*
 * Scene-level service that turns a user vehicle id into its VehicleComponent assets. The global
 * database supplies the component ids, and the serialized VehicleComponentsDatabase maps them to
 * assets.
 */
using System.Collections.Generic;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Services.Vehicle
{
    public class SceneVehicleDatabaseService : MonoBehaviour, ISceneVehicleDatabaseService
    {
        private IGlobalVehicleDatabaseService _vehicleDatabaseService;
        
        [SerializeField] private VehicleComponentsDatabase _vehicleComponentsDatabase;

        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;

        public event ServiceInitializationFailed OnServiceFailed;

        [Inject]
        private void Resolve(IGlobalVehicleDatabaseService vehicleDatabaseService)
        {
            _vehicleDatabaseService = vehicleDatabaseService;
        }

        public void InitializeInScene()
        {
            // Readiness needs no setup beyond the injected service, so it is reported immediately.
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void FinalizeInScene()
        {
        }

        public List<VehicleComponent> GetComponentsUserVehicle(UserVehicles userVehicles)
        {
            var components = new List<VehicleComponent>();
            foreach (var componentId in _vehicleDatabaseService.GetComponentsUserVehicleIds(userVehicles))
            {
                // Ids with no entry in the scene database are skipped without a log, so the result
                // can be shorter than the id list. The order follows the global service.
                if (_vehicleComponentsDatabase.Database.TryGetValue(componentId, out var component))
                {
                    components.Add(component);
                }
            }

            return components;
        }
    }
}
