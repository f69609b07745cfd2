namespace Dalvovo.Services.Vehicle
{
    /// <summary>
    /// The graphics part of a vehicle.
    /// </summary>
    public interface IVehicleGraphics
    {
    }
}
