/*
 * Moves a Rigidbody-based vehicle each physics step from four input values set by the brake,
 * throttle and steering components. Init has to run before the first physics step, because
 * FixedUpdate uses the Rigidbody that Init fetches.
 */
using UnityEngine;

namespace Dalvovo.Services.Vehicle
{
    public class VehiclePhysics : MonoBehaviour, IVehiclePhysics
    {
        public float SteerWheelValue { get; set; }
        public float ThrottleValue { get; set; }
        public float BrakeValue { get; set; }
        public float HandbrakeValue { get; set; }

        public float speed = 10f;
        public float turnSpeed = 20f;
        public float acceleration = 3f;
        public float gradualDeceleration = 2f;
        public float brakeDeceleration = 5f;
        public float handBrakeDeceleration = 10f;

        Rigidbody rb;
        private float currentSpeed;

        public void Init()
        {
            rb = GetComponent<Rigidbody>();
            if (rb == null)
            {
                Debug.LogError("Componente Rigidbody no encontrado. Por favor, adjunta un Rigidbody al GameObject.");
            }
        }

        private void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;

            // One input wins per step, in the order handbrake, throttle, brake, none. For example,
            // with throttle 0.5, acceleration 3 and a 0.02 s step, speed rises by 0.03 toward 10.
            if (HandbrakeValue > 0)
            {
                currentSpeed = Mathf.MoveTowards(currentSpeed, 0f, handBrakeDeceleration * dt * HandbrakeValue);
            }
            else if (ThrottleValue > 0)
            {
                currentSpeed = Mathf.MoveTowards(currentSpeed, speed, acceleration * dt * ThrottleValue);
            }
            else if (BrakeValue > 0)
            {
                // Braking pulls speed toward -speed/2, which is -5 with the defaults, so holding
                // the brake ends in reversing.
                currentSpeed = Mathf.MoveTowards(currentSpeed, -speed / 2, brakeDeceleration * dt * BrakeValue);
            }
            else
            {
                currentSpeed = Mathf.MoveTowards(currentSpeed, 0f, gradualDeceleration * dt);
            }

            Vector3 movement = transform.forward * currentSpeed * dt;
            rb.MovePosition(rb.position + movement);

            // Steering turns only while moving. Steer 1 with turnSpeed 20 and a 0.02 s step turns
            // 0.4 degrees, in the same direction forward or back.
            if (currentSpeed != 0)
            {
                float turn = SteerWheelValue * turnSpeed * dt;
                Quaternion deltaRotation = Quaternion.Euler(0f, turn, 0f);
                rb.MoveRotation(rb.rotation * deltaRotation);
            }
        }
    }
}
