/*
 * Forwards brake and handbrake ratios to the vehicle's VehiclePhysics. That object is taken from
 * the vehicle in InjectDependencies, so neither setter may run before it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Services.Vehicle
{
    public class BrakesComponent : BaseVehicleComponent, IBrakes
    {
        public bool IsBlocked => lockList.Count > 0;

        private VehiclePhysics _vehiclePhysics;
        private HashSet<object> lockList = new HashSet<object>();

        public override void InjectDependencies(IConfigurableVehicle configurableVehicle)
        {
            base.InjectDependencies(configurableVehicle);

            _vehiclePhysics = configurableVehicle.Physics;
        }

        public void SetBrakesInput(float ratio)
        {
            SetBrakes(ratio);
        }

        private void SetBrakes(float ratio)
        {
            // The ratio is stored as given; VehiclePhysics treats any value above zero as braking.
            _vehiclePhysics.BrakeValue = ratio;
        }

        public void SetHandBrakeInput(float ratio)
        {
            _vehiclePhysics.HandbrakeValue = ratio;
        }
    }
}
