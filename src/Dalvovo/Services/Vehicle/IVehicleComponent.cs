/*
 * Vehicle component contract: init, shutdown, injection of an IConfigurableVehicle, frame and
 * fixed-step updates, and spawn calls; it also inherits IContainer for component lookup.
 */
namespace Dalvovo.Services.Vehicle
{
    public interface IVehicleComponent : IContainer
    {
        void Init();
        void Shutdown();
        
        void InjectDependencies(IConfigurableVehicle configurableVehicle);
        void InitWithDependencies();
        void RefreshDependencies();
        
        void OnUpdate();
        void OnFixedUpdate();

        void OnStartSpawn();
        void OnFinishSpawn();
    }
}
