/*
 * Indexes the spawn points found under a zone object by vehicle class and hands out one per class.
 * Initialize must run before GetSpawnPoint or GetSpawnPoints, because the spawn point list is only
 * filled there. Each class maps to the first child spawn point, in hierarchy order, whose type
 * supports that class.
 */
using System.Collections.Generic;
using System.Linq;
using Dalvovo.Services.Vehicle;
using UnityEngine;

namespace Dalvovo.Services
{
    public class SpawnZoneDescriptor : MonoBehaviour
    {
        public int spawnPointIndex;

        private List<SpawnPointDescriptor> spawnPoints;
        private Dictionary<VehicleClass, SpawnPointDescriptor> spawnPointsByVehicleClass = new Dictionary<VehicleClass, SpawnPointDescriptor>();

        public void Initialize()
        {
            spawnPoints = GetComponentsInChildren<SpawnPointDescriptor>().ToList();
            
            var vehicleClasses = (VehicleClass[]) System.Enum.GetValues(typeof(VehicleClass));
            foreach (var vehicleClass in vehicleClasses)
            {
                foreach (var spawnPoint in spawnPoints)
                {
                    // Example: with children P0 supporting A and B, and P1 supporting C, the map
                    // becomes A→P0, B→P0, C→P1.
                    if (!SpawnPointService.validVehicleClasses[spawnPoint.Type].Contains(vehicleClass)) continue;
                    
                    // A point shared by several classes has its spawn position calculated once,
                    // the first time it enters the map.
                    if (!spawnPointsByVehicleClass.ContainsValue(spawnPoint))
                    {
                        spawnPoint.CalculateSpawnPosition();
                    }
                    
                    spawnPointsByVehicleClass[vehicleClass] = spawnPoint;
                    // Stopping at the first supporting point means earlier children win for that
                    // class.
                    break;
                }
            }
        }
        
        public SpawnPointDescriptor GetSpawnPoint(VehicleClass vehicleClass)
        {
            if (!spawnPointsByVehicleClass.ContainsKey(vehicleClass))
            {
                Debug.LogError($"There is no spawn point in zone {spawnPointIndex} that supports {vehicleClass} vehicle class.");
                // Falls back to the first spawn point, or to null when the zone has no child
                // SpawnPointDescriptor.
                return spawnPoints.FirstOrDefault();
            }

            return spawnPointsByVehicleClass[vehicleClass];
        }

        public List<SpawnPointDescriptor> GetSpawnPoints()
        {
            return spawnPoints;
        }
    }
}
