/*
 * Builds the session's vehicle and notifies waiting code once it exists. InitializeInScene turns
 * the simulation's vehicle name into a UserVehicles value and asks the factory to create it. The
 * factory's callback stores the vehicle, marks the service ready and runs the queued observers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VContainer;
using VContainer.Unity;
using Dalvovo.Session;

namespace Dalvovo.Services.Vehicle
{
    public class VehicleService : IVehicleService
    {
        private SimulationManager _simulationManager;
        private VehicleFactory _vehicleFactory;
        private List<Action> vehicleReadyObservers;
        private IVehicle _vehicle;
        public string ServiceName { get => this.GetType().ToString(); }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        [Inject]
        public VehicleService(SimulationManager simulationManager, VehicleFactory vehicleFactory)
        {
            _simulationManager = simulationManager;
            _vehicleFactory = vehicleFactory;
        }

        public void InitializeInScene()
        {
            string vehicle = _simulationManager.SimulationInfo.Vehicle;
            // An empty name means visual; a name that does not parse, case-insensitively, leaves
            // the enum at its default value.
            vehicle = vehicle == string.Empty ? "visual" : vehicle;
           
            Enum.TryParse(vehicle, true, out UserVehicles userVehicleEnum);
            _vehicleFactory.Create(userVehicleEnum,HandleOnVehicle);
        }

        private void HandleOnVehicle(IVehicle vehicle)
        {
            _vehicle = vehicle;

            IsServiceReady = true;

            OnServiceReady?.Invoke(this);

            vehicleReadyObservers?.ForEach(observer => observer());
            // Clearing the list after running it means each queued observer runs once.
            vehicleReadyObservers = null;
        }

        public void FinalizeInScene()
        {
        }

        /// <summary>
        /// Late subscribers run at once and early ones are queued until HandleOnVehicle, so no
        /// callback is missed; null callbacks are ignored.
        /// </summary>
        public void SubscribeVehicleReady(Action callback)
        {
            if (callback == null) return;
            if (IsServiceReady)
            {
                callback();
                return;
            }

            this.vehicleReadyObservers ??= new List<Action>();
            this.vehicleReadyObservers.Add(callback);
        }
    }
}
