/*
 * Each physics step, sends the steering wheel axis to the vehicle's ISteeringWheel component. At
 * Init it hands that component the inspector's dead zone, bias and scale settings.
 */
using Rewired;
using UnityEngine;

namespace Dalvovo.Services.Vehicle
{
    [System.Serializable]
    public class SteeringWheelInput : VehicleComponentInput<ISteeringWheel>
    {
        [Range(0f, 1f)]
        public float deadZone = .02f;
        [Range(0f, 1f)]
        public float bias = .5f;
        public bool scale = true;

        [ActionIdProperty(typeof(RewiredActions))] public int wheelInput = RewiredActions.SteeringWheel;

        public override void Init()
        {
            base.Init();

            component.Init(deadZone, bias, scale);
        }
        
        public override void OnFixedUpdate()
        {
            // A disabled module stops steering updates, and the last value sent stays in place.
            if (!enabled)
                return;
            
            var value = _inputService.GetAxis(wheelInput);
            component.SetInput(value);
        }
    }
}
