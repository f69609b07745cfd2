/*
 * ScriptableObject asset mapping each component id to its VehicleComponent asset.
 * SceneVehicleDatabaseService reads it to resolve a user vehicle's parts.
 */
using Dalvovo.Utils;
using UnityEngine;

namespace Dalvovo.Services.Vehicle
{
    [CreateAssetMenu(fileName = "VehicleComponentsDatabase", menuName = "ScriptableObjects/VehicleComponentsDatabase", order = 1)]
    public class VehicleComponentsDatabase : ScriptableObject
    {
        [SerializeField] private SerializableDictionary<VehicleComponents, VehicleComponent> database = new SerializableDictionary<VehicleComponents, VehicleComponent>();
        
        public SerializableDictionary<VehicleComponents, VehicleComponent> Database => database;
    }
}
