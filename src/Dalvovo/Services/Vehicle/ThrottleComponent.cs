/*
 * Forwards throttle input to VehiclePhysics and lets any number of callers block it. The throttle
 * stays at zero until every blocker has unblocked, or until ForceUnblock clears them all.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Services.Vehicle
{
    public class ThrottleComponent : BaseVehicleComponent, IVehicleThrottle
    {
        public float NormalizedThrotle { get; set; }
        public bool IsBlocked => _lockList.Count > 0;

        private VehiclePhysics _vehiclePhysics;
        private const float _blockValue = 0;
        /// <summary>
        /// Each blocker is kept once. Block(a) twice followed by Unblock(a) releases it, while
        /// Block(a), Block(b), Unblock(a) stays blocked.
        /// </summary>
        private HashSet<object> _lockList = new HashSet<object>();

        public override void InjectDependencies(IConfigurableVehicle configurableVehicle)
        {
            base.InjectDependencies(configurableVehicle);
            _vehiclePhysics = configurableVehicle.Physics;
        }

        /// <summary>
        /// While the throttle is blocked, the input is replaced by the block value.
        /// </summary>
        public void SetInput(float ratio)
        {
            ratio = IsBlocked ? _blockValue : ratio;
            SetThrotle(ratio);
        }

        public void Block(object obj)
        {
            _lockList.Add(obj);
            // Zeroes the throttle at once instead of waiting for the next input.
            SetThrotle(_blockValue);
        }

        public void Unblock(object obj)
        {
            // Unblocking does not restore the throttle; the next SetInput does.
            _lockList.Remove(obj);
        }

        public void ForceUnblock()
        {
            _lockList.Clear();
        }

        private void SetThrotle(float ratio)
        {
            _vehiclePhysics.ThrottleValue = ratio;
        }

        public int GetThrotle()
        {
            // The cast truncates toward zero, so 0.9 gives 0 and -1.5 gives -1.
            return (int) _vehiclePhysics.ThrottleValue;
        }
    }
}
