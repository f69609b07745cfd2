/*
 * Each physics step, reads the throttle axis and hands it to the vehicle's IVehicleThrottle
 * component, which replaces it with zero while blocked.
 */
using Rewired;
using UnityEngine;

namespace Dalvovo.Services.Vehicle
{
    [System.Serializable]
    public class ThrotleInput : VehicleComponentInput<IVehicleThrottle>
    {
        /// <summary>
        /// The default action id comes from RewiredActions and can be changed in the inspector.
        /// </summary>
        [ActionIdProperty(typeof(RewiredActions))] public int throtleAxis = RewiredActions.Throttle;

        public override void InjectDependencies(IConfigurableVehicle vehicle, IInputService inputservice)
        {
            base.InjectDependencies(vehicle, inputservice);
        }

        public override void Init()
        {
            base.Init();
        }

        public override void OnFixedUpdate()
        {
            component.SetInput(_inputService.GetAxis(throtleAxis));
        }
    }
}
