/*
 * Gives vehicle components empty lifecycle hooks, so a subclass overrides only the ones it needs,
 * and adds a self-lookup by type.
 */
using Rewired;
using UnityEngine;

namespace Dalvovo.Services.Vehicle
{
    public abstract class BaseVehicleComponent : MonoBehaviour, IVehicleComponent
    {
        public virtual void Init() { }
        public virtual void Shutdown() { }
        public virtual void InjectDependencies(IConfigurableVehicle configurableVehicle) { }
        public virtual void InitWithDependencies() { }
        public virtual void OnUpdate() { }
        public virtual void OnFixedUpdate() { }
        public virtual void RefreshDependencies() { }
        public virtual void OnStartSpawn() { }
        public virtual void OnFinishSpawn() { }

        public virtual T GetVehicleComponent<T>() where T : class
        {
            // Returns this when it implements T, otherwise null.
            return this as T;
        }

        public virtual T[] GetVehicleComponents<T>() where T : class
        {
            // Yields a one-element array when this implements T, else an empty array, never null.
            if (this is T component)
            {
                return new T[] { component };
            }
            return new T[] { };
        }
    }
}
