namespace Dalvovo.Services.Vehicle
{
    /// <summary>
    /// Scene service that builds the user vehicle.
    /// </summary>
    public interface IVehicleService : ISceneService
    {
    }
}
