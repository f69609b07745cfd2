/*
 * Builds a vehicle from a user vehicle id. It fetches the component assets, loads each one's
 * PieceCollection in turn, gathers the resulting parts into a Vehicle, and initializes them only
 * once all have loaded. A single creation is tracked in fields, so calling Create again before the
 * callback fires replaces that state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dalvovo.Utils;
using UnityEngine;
using VContainer.Unity;

namespace Dalvovo.Services.Vehicle
{
    public class VehicleFactory
    {
        private readonly SimulationManager _simulationManager;
        private readonly ISceneVehicleDatabaseService _sceneVehicleDatabaseService;
        private readonly IInstantiateService _instantiateService;
        private readonly ISpawnPointService _spawnPointService;
        
        private Transform _transformSpawnPoint;
        private Action<IVehicle> _onAllPiecesLoaded;
        private Vehicle _vehicle;
        private Queue<VehicleComponent> _userVehicleComponents;

        public VehicleFactory(SimulationManager simulationManager, ISceneVehicleDatabaseService sceneVehicleDatabaseService, IInstantiateService instantiateService, ISpawnPointService spawnPointService)
        {
            _simulationManager = simulationManager;
            _sceneVehicleDatabaseService = sceneVehicleDatabaseService;
            _instantiateService = instantiateService;
            _spawnPointService = spawnPointService;
        }

        public void Create(UserVehicles userVehicleId, Action<IVehicle> onAllPiecesLoaded)
        {
            // Every part spawns at the simulation's configured spawn point, looked up for vehicle
            // class A.
            var spawnPoint = _spawnPointService.GetSceneSpawnPoint(_simulationManager.SimulationInfo.SpawnPoint, VehicleClass.A);
            _transformSpawnPoint = spawnPoint.transform;

            _onAllPiecesLoaded = onAllPiecesLoaded;
            _vehicle = new Vehicle();
            // An empty component list makes the first Dequeue throw.
            _userVehicleComponents = new Queue<VehicleComponent>(_sceneVehicleDatabaseService.GetComponentsUserVehicle(userVehicleId));
            
            NextPieceCollection();
        }

        private void NextPieceCollection()
        {
            _userVehicleComponents.Dequeue().PieceCollection.SpawnAndSetup(_instantiateService, _transformSpawnPoint, OnConfigurableVehicleLoaded);
        }

        /// <summary>
        /// Reached once for each PieceCollection that found a ROOT piece; parts load strictly one
        /// after another.
        /// </summary>
        private void OnConfigurableVehicleLoaded(ConfigurableVehicle configurableVehicle)
        {
            _vehicle.Add(configurableVehicle);
            if (_userVehicleComponents.Count > 0)
            {
                NextPieceCollection();
                return;
            }
            
            PiecesLoadingCompleted();
        }

        private void PiecesLoadingCompleted()
        {
            // Init waits until every part exists, so all parts are in the scene before any of them
            // sets up. Every entry came in through Add as a ConfigurableVehicle, so the cast
            // matches.
            foreach (var configurableVehicle in _vehicle.ConfigurableVehicles)
            {
                ((ConfigurableVehicle) configurableVehicle).Init();
            }
            
            _onAllPiecesLoaded.Invoke(_vehicle);
        }
    }
}
