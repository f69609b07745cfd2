/*
 * Collects every IVehicleComponent on a component's GameObject and its children once, at
 * construction, and searches them by type. Count is fixed at that moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dalvovo.Services.Vehicle
{
    [Serializable]
    public class Container : IContainer, IEnumerable<IVehicleComponent>
    {
        [SerializeField] private List<IVehicleComponent> list;

        public int Count { get; private set; }

        public Container(Component parent)
        {
            list = parent.GetComponentsInChildren<IVehicleComponent>().ToList();
            Count = list.Count;
        }
        public void ForEach(Action<IVehicleComponent> action) => list.ForEach(action);

        /// <summary>
        /// Returns the first non-null match in the order the components were found, or null when no
        /// component yields one.
        /// </summary>
        public T GetVehicleComponent<T>() where T : class
        {
            foreach (var component in list)
            {
                var candidate = component.GetVehicleComponent<T>();
                if (candidate != null) return candidate;
            }

            return null;
        }

        /// <summary>
        /// Concatenates every component's matches in list order, giving an empty array when there
        /// are none.
        /// </summary>
        public T[] GetVehicleComponents<T>() where T : class
        {
            var arrayObjects = new List<T>();
            foreach (var component in list)
            {
                arrayObjects.AddRange(component.GetVehicleComponents<T>());
            }
            return arrayObjects.ToArray();
        }

        public IEnumerator<IVehicleComponent> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public IVehicleComponent this[int index] => list[index];
    }
}
