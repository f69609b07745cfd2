/*
 * Describes a vehicle with physics and graphics, a readiness check, interior components looked up
 * by type, and calls made when spawning starts and finishes.
 */
namespace Dalvovo.Services.Vehicle
{
    public interface IConfigurableVehicle
    {
        VehiclePhysics Physics { get; }
        VehicleGraphics Graphics { get; }
        
        bool IsReady();
        
        T GetInteriorComponent<T>() where T : class;
        bool HasInteriorComponent<T>() where T : class;
        bool TryGetInteriorComponent<T>(out T component) where T : class;
        
        void OnStartSpawn();
        void OnFinishSpawn();
    }
}
