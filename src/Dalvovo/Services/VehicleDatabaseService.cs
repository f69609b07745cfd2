/*
 * An asset maps each UserVehicles key to a UserVehicle entry. The global service reads the
 * assigned asset to list a vehicle's components, and it is ready as soon as GlobalInitialization
 * runs.
 */
using System.Collections.Generic;
using Dalvovo.Services.Vehicle;
using Dalvovo.Utils;
using UnityEngine;

namespace Dalvovo.Services
{
    [CreateAssetMenu(fileName = "VehicleDatabase", menuName = "ScriptableObjects/VehicleDatabase", order = 1)]
    public class VehicleDatabase : ScriptableObject
    {
        [SerializeField]
        private SerializableDictionary<UserVehicles, UserVehicle> database =
            new SerializableDictionary<UserVehicles, UserVehicle>();

        public SerializableDictionary<UserVehicles, UserVehicle> Database => database;
    }

    public class VehicleDatabaseService : MonoBehaviour, IGlobalVehicleDatabaseService
    {
        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        [SerializeField]
        private VehicleDatabase _vehicleDatabase;

        public void GlobalInitialization()
        {
            // No loading happens here; the database asset is read on demand, so it must be
            // assigned before any lookup.
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// Returns a new list copied from the entry's components, so callers can change it freely;
        /// an unknown key gives an empty list, never null.
        /// </summary>
        public List<VehicleComponents> GetComponentsUserVehicleIds(UserVehicles userVehicles)
        {
            List<VehicleComponents> ids = new List<VehicleComponents>();
            if (_vehicleDatabase.Database.TryGetValue(userVehicles, out UserVehicle vehicle))
            {
                foreach (var comp in vehicle.ComponentUserVehicles)
                {
                    ids.Add(comp);
                }
            }
            return ids;
        }
    }
}
