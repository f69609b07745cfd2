/*
 * Defines a vehicle graphics behaviour whose Init has an empty body.
 */
using UnityEngine;

namespace Dalvovo.Services.Vehicle
{
    public class VehicleGraphics : MonoBehaviour, IVehicleGraphics
    {
        public void Init()
        {
        }
    }
}
