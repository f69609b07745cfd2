/*
 * Passes the steering value to the vehicle's VehiclePhysics, which is taken from the vehicle in
 * InjectDependencies.
 */
using UnityEngine;

namespace Dalvovo.Services.Vehicle
{
    public class SteeringWheelComponent : BaseVehicleComponent, ISteeringWheel
    {
        private VehiclePhysics _vehiclePhysics;

        public override void InjectDependencies(IConfigurableVehicle configurableVehicle)
        {
            base.InjectDependencies(configurableVehicle);

            _vehiclePhysics = configurableVehicle.Physics;
        }

        public void Init(float deadZone, float bias, bool scale)
        {
        }

        public void SetInput(float steerWheel)
        {
            // Stored as given; VehiclePhysics multiplies it by turnSpeed each physics step.
            _vehiclePhysics.SteerWheelValue = steerWheel;
        }
    }
}
