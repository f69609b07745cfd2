/*
 * Gives access to a vehicle's main physics object.
 */
namespace Dalvovo.Services.Vehicle
{
    public interface IVehicle
    {
        IVehiclePhysics GetMainPhysics();
    }
}
