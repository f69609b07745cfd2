/*
 * Same member names in the same order as UserVehicles, so their numeric values match.
 */
namespace Dalvovo.Services.Vehicle
{
    public enum VehicleComponents
    {
        Visual,
        Dragon8x8,
    }
}
