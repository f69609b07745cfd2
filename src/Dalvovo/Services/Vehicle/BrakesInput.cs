/*
 * Each physics step, reads the brake and handbrake axes and passes their values straight to the
 * vehicle's IBrakes component.
 */
using Rewired;
using UnityEngine;

namespace Dalvovo.Services.Vehicle
{
    [System.Serializable]
    public class BrakesInput : VehicleComponentInput<IBrakes>
    {
        /// <summary>
        /// Default action ids come from RewiredActions and can be changed in the inspector.
        /// </summary>
        [ActionIdProperty(typeof(RewiredActions))] public int brakeAxis = RewiredActions.Brake;
        [ActionIdProperty(typeof(RewiredActions))] public int handBrakeAxis = RewiredActions.HandBrake;

        /// <summary>
        /// Adds nothing to the base behaviour; the IBrakes lookup happens in the base class.
        /// </summary>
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
            component.SetBrakesInput(_inputService.GetAxis(brakeAxis));
            component.SetHandBrakeInput(_inputService.GetAxis(handBrakeAxis));
        }
    }
}
