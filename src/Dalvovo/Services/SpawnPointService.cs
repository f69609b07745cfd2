/*
 * Scene service that keeps three registries of spawn points: zones built from a prefab at
 * start-up, keyed by spawnPointIndex; per-player points keyed by player id and then index; and XML
 * points keyed by id. Runtime points become child GameObjects snapped to the ground before they
 * are stored. InitializeInScene must run first: it rebuilds the static class table, instantiates
 * the zones and then signals ready.
 */
using Dalvovo.Services.Vehicle;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Services
{
    public class SpawnPointService : MonoBehaviour, ISpawnPointService
    {
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public string ServiceName => GetType().ToString();

        public bool IsServiceReady { get; private set; }

        public SpawnPointSetting spawnPointSetting;
        /// <summary>
        /// Static, so it is shared by every instance and rebuilt on each InitializeInScene; it maps
        /// each spawn point type to the vehicle classes allowed on it.
        /// </summary>
        public static Dictionary<SpawnPointType, List<VehicleClass>> validVehicleClasses;
        private Dictionary<int, SpawnZoneDescriptor> spawnZones = new Dictionary<int, SpawnZoneDescriptor>();
        private Dictionary<int, Dictionary<int, SpawnPointDescriptor>> playerSpawnPoints = 
            new Dictionary<int, Dictionary<int, SpawnPointDescriptor>>();
        private Dictionary<int, SpawnPointDescriptor> xmlSpawnPoints = new Dictionary<int, SpawnPointDescriptor>();

        public void InitializeInScene()
        {
            SetValidVehicleClasses();
            RegisterSceneSpawnPoints();
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void FinalizeInScene()
        {
        }

        public void OnExerciseEndInScene()
        {
        }

        private void SetValidVehicleClasses()
        {
            validVehicleClasses = new Dictionary<SpawnPointType, List<VehicleClass>>
            {
                {
                    SpawnPointType.PLAYER_PARKING, new List<VehicleClass>
                        { VehicleClass.A1, VehicleClass.A}
                },
                {
                    SpawnPointType.REPOSITION_ROAD, new List<VehicleClass>
                        { VehicleClass.B, VehicleClass.C, VehicleClass.C1 }
                },
                {
                    SpawnPointType.REPOSITION_RAILROAD, new List<VehicleClass>
                        { VehicleClass.D, VehicleClass.D1, VehicleClass.F }
                },
                {
                    SpawnPointType.INSTRUCTOR_PARKING, new List<VehicleClass> { VehicleClass.INSTRUCTOR }
                }
            };
        }

        private void RegisterSceneSpawnPoints()
        {
            // Uses the default right-hand circulation prefab from the setting; a null setting or
            // prefab stops initialization before the ready event.
            var spawnPointsContainerGo = Instantiate(spawnPointSetting.GetSpawnPointPrefab());
            var spawnZoneDescriptors = spawnPointsContainerGo.GetComponentsInChildren<SpawnZoneDescriptor>();

            foreach (SpawnZoneDescriptor spawnZoneDescriptor in spawnZoneDescriptors)
            {
                spawnZoneDescriptor.Initialize();
                // Add throws on a duplicate spawnPointIndex, which aborts the remaining zones and
                // the ready signal.
                spawnZones.Add(spawnZoneDescriptor.spawnPointIndex, spawnZoneDescriptor);
            }
        }

        public void RegisterPlayerSpawnPoint(SpawnPointData spawnPointData, int playerId, int spawnPointIndex)
        {
            // Name pattern: player 3 with index 1 gives "SpawnPoint_3_1".
            GameObject spawnPointGo = new GameObject("SpawnPoint_" + playerId + "_" + spawnPointIndex);
            spawnPointGo.transform.position = spawnPointData.Position;
            spawnPointGo.transform.eulerAngles = spawnPointData.Rotation;
            // The world pose is set first and the Transform.parent setter keeps it, so the point
            // stays where requested under the service object.
            spawnPointGo.transform.parent = transform;

            SpawnPointDescriptor descriptor = spawnPointGo.AddComponent<SpawnPointDescriptor>();
            descriptor.Initialize(spawnPointGo.transform);
            // The result is ignored: a point whose ground search fails is still registered at its
            // requested position.
            descriptor.CalculateSpawnPosition();

            RegisterPlayerSpawnPoint(descriptor, playerId, spawnPointIndex);
        }

        public void RegisterPlayerSpawnPoint(SpawnPointDescriptor spawnPointDescriptor, int playerId, int spawnPointIndex)
        {
            if (!playerSpawnPoints.ContainsKey(playerId))
            {
                playerSpawnPoints[playerId] = new Dictionary<int, SpawnPointDescriptor>();
            }

            // The indexer overwrites any earlier point for the same player and index instead of
            // throwing.
            playerSpawnPoints[playerId][spawnPointIndex] = spawnPointDescriptor;
        }

        public void RegisterXMLSpawnPoint(SpawnPointData spawnPointData, int spawnPointId)
        {
            GameObject spawnPointGo = new GameObject("SpawnPoint_" + spawnPointId);
            spawnPointGo.transform.position = spawnPointData.Position;
            spawnPointGo.transform.eulerAngles = spawnPointData.Rotation;
            spawnPointGo.transform.parent = transform;

            SpawnPointDescriptor descriptor = spawnPointGo.AddComponent<SpawnPointDescriptor>();
            descriptor.Initialize(spawnPointGo.transform);
            descriptor.CalculateSpawnPosition();

            RegisterXMLSpawnPoint(descriptor, spawnPointId);
        }

        public void RegisterXMLSpawnPoint(SpawnPointDescriptor spawnPointDescriptor, int spawnPointId)
        {
            // Overwrites any earlier point with the same id.
            xmlSpawnPoints[spawnPointId] = spawnPointDescriptor;
        }

        public SpawnPointDescriptor GetSceneSpawnPoint(int spawnZoneId, VehicleClass vehicleClass)
        {
            if (!spawnZones.ContainsKey(spawnZoneId))
            {
                Debug.LogError($"There is no spawn zone with the given id: {spawnZoneId}");
                // An unknown id falls back to the first zone in enumeration order; with no zones,
                // Value is null and the call throws.
                return spawnZones.FirstOrDefault().Value.GetSpawnPoint(vehicleClass);
            }

            return spawnZones[spawnZoneId].GetSpawnPoint(vehicleClass);
        }

        public SpawnPointDescriptor GetPlayerSpawnPoint(int playerId, int spawnPointIndex)
        {
            // Unknown player or index throws KeyNotFoundException; there is no fallback here or
            // for XML ids.
            return playerSpawnPoints[playerId][spawnPointIndex];
        }

        public SpawnPointDescriptor GetXMLSpawnPoint(int spawnPointId)
        {
            return xmlSpawnPoints[spawnPointId];
        }

        public Dictionary<int, SpawnZoneDescriptor> GetSpawnZones()
        {
            // Returns the live dictionary, so changes made by callers also change the service's
            // registry.
            return spawnZones;
        }

        public Dictionary<int, Dictionary<int, SpawnPointDescriptor>> GetPlayerSpawnPoints()
        {
            return playerSpawnPoints;
        }
    }

    public class SpawnPointServiceInstaller : InstallerComponent
    {
        [SerializeField]
        private SpawnPointService prefab;
        public override void Install(IContainerBuilder builder)
        {
            // Instantiates a copy of the assigned prefab as the single shared instance, exposed
            // under every interface it implements.
            builder.RegisterComponentInNewPrefab(prefab, Lifetime.Singleton)
                .AsImplementedInterfaces();
        }
    }
}
