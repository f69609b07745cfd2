/*
 * Lists interface types in start-up order: a loader starting them in sequence readies the vehicle
 * database before spawn points, vehicles and the camera. The network and replay lists start empty.
 */
using System;
using System.Collections.Generic;
using VContainer.Unity;

namespace Dalvovo.Services
{ 
    public static class ServicesInitializationList
    {
        public static readonly List<Type> SceneInitializationOrder = new List<Type>
        {
            typeof(ISceneVehicleDatabaseService),
            typeof(ISpawnPointService),
            typeof(Vehicle.IVehicleService),
            typeof(ICameraService)
        };

        public static readonly List<Type> NetworkInitializationOrder = new List<Type>();

        public static readonly List<Type> ReplayInitializationOrder = new List<Type>();
    }
}
