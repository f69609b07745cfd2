/*
 * Lets callers get one component or an array of components of a given type.
 */
namespace Dalvovo.Services.Vehicle
{
    public interface IContainer
    {
        T GetVehicleComponent<T>() where T : class;

        T[] GetVehicleComponents<T>() where T : class;
    }
}
