using Rewired;
using UnityEngine;

namespace Dalvovo.Services.Vehicle
{
    /// <summary>
    /// Input module bound to one interior component of type T, found when dependencies are
    /// injected.
    /// </summary>
    public class VehicleComponentInput<T> : BaseInputModule where T : class
    {
        protected T component;

        public override void InjectDependencies(IConfigurableVehicle vehicle, IInputService inputService)
        {
            base.InjectDependencies(vehicle, inputService);
            // Null if the vehicle has no component of type T, and the OnFixedUpdate overrides do not
            // check for it.
            component = vehicle.GetInteriorComponent<T>();

            SubscribeToInputEvents();

            isReady = inputService != null && enabled;
        }

        public override void Dispose()
        {
            UnsubscribeToInputEvents();
        }

        protected virtual void SubscribeToInputEvents() { }
        protected virtual void UnsubscribeToInputEvents() { }

        public override bool IsReady()
        {
            return base.IsReady() && enabled;
        }
    }
}
