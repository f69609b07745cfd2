/*
 * Scene service that keeps spawn points in two registries. Player points are keyed by player id
 * and a per-player index, and XML points are keyed by a single id. Either kind can be registered
 * from SpawnPointData or from a SpawnPointDescriptor. Scene points are looked up by zone id and
 * vehicle class.
 */
using System.Collections.Generic;
using Dalvovo.Services.Vehicle;

namespace Dalvovo.Services
{
  public enum SpawnPointType
  {
    PLAYER_PARKING,
    REPOSITION_ROAD,
    REPOSITION_RAILROAD,
    INSTRUCTOR_PARKING,
  }


  public interface ISpawnPointService : ISceneService
  {
    void RegisterPlayerSpawnPoint(SpawnPointData spawnPointData, int playerId, int spawnPointIndex);
    void RegisterPlayerSpawnPoint(SpawnPointDescriptor spawnPointDescriptor, int playerId, int spawnPointIndex);
    void RegisterXMLSpawnPoint(SpawnPointData spawnPointData, int spawnPointId);
    void RegisterXMLSpawnPoint(SpawnPointDescriptor spawnPointDescriptor, int spawnPointId);
    SpawnPointDescriptor GetSceneSpawnPoint(int spawnZoneId, VehicleClass vehicleClass);
    SpawnPointDescriptor GetPlayerSpawnPoint(int playerId, int spawnPointIndex);
    SpawnPointDescriptor GetXMLSpawnPoint(int spawnPointId);

    Dictionary<int, Dictionary<int, SpawnPointDescriptor>> GetPlayerSpawnPoints();
  }
}
