/*
 * Collects the ConfigurableVehicle parts of one spawned vehicle in the order they finished
 * loading.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Services.Vehicle
{
    public class Vehicle : IVehicle
    {
        private List<IConfigurableVehicle> _configurableVehicles = new List<IConfigurableVehicle>();
        public List<IConfigurableVehicle> ConfigurableVehicles => _configurableVehicles;

        internal void Add(ConfigurableVehicle configurableVehicle)
        {
            _configurableVehicles.Add(configurableVehicle);
        }

        #region Interface Implementation
        public IVehiclePhysics GetMainPhysics()
        {
            // The first loaded part counts as the main one; an empty list throws
            // ArgumentOutOfRangeException.
            return ConfigurableVehicles[0].Physics;
        }
        #endregion
    }
}
