/*
 * Scene service that returns the VehicleComponent list for a UserVehicles value.
 */
using System.Collections.Generic;
using Dalvovo.Services.Vehicle;

namespace Dalvovo.Services
{
  public interface ISceneVehicleDatabaseService : ISceneService
  {
    List<VehicleComponent> GetComponentsUserVehicle(UserVehicles userVehicles);
  }
}
