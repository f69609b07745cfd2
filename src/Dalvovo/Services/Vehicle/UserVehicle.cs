/*
 * ScriptableObject asset describing one user vehicle: its id, the ids of the component assets it
 * is built from, and its configuration.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Services.Vehicle
{
    [CreateAssetMenu(fileName = "UserVehicle", menuName = "ScriptableObjects/UserVehicle", order = 1)]
    public class UserVehicle : ScriptableObject
    {
        [SerializeField] private UserVehicles id;
        [SerializeField] private List<VehicleComponents> componentUserVehicles;
        [SerializeField] private VehicleConfiguration vehicleConfiguration = new VehicleConfiguration();
        
        public UserVehicles Id => id;
        public List<VehicleComponents> ComponentUserVehicles => componentUserVehicles;
        public VehicleConfiguration VehicleConfiguration => vehicleConfiguration;
    }
    
    [System.Serializable]
    public class VehicleConfiguration
    {
        /// <summary>
        /// Vehicle class chosen in the inspector.
        /// </summary>
        [SerializeField] private VehicleClass vehicleClass;
    }
}
