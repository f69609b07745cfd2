/*
 * Global service that returns VehicleComponents lists for a UserVehicles value.
 */
using System.Collections.Generic;
using Dalvovo.Services.Vehicle;

namespace Dalvovo.Services
{
  public interface IGlobalVehicleDatabaseService : IGlobalService
  {
    List<VehicleComponents> GetComponentsUserVehicleIds(UserVehicles userVehicles);
  }
}
