/*
 * Lets an object be handed the vehicle physics it works with.
 */
namespace Dalvovo.Services.Vehicle
{
    public interface IVehiclePhysicsReliant
    {
        void SetVehiclePhysics(IVehiclePhysics vehiclebase);
    }
}
