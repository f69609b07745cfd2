namespace Dalvovo.Services.Vehicle
{
    /// <summary>
    /// The physics part of a vehicle.
    /// </summary>
    public interface IVehiclePhysics
    {
    }
}
