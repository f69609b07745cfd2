/*
 * Reads SimulationInfo from configuration/SimulationInfo.xml under Application.dataPath when
 * VContainer calls Initialize, then logs it; the property is null until then.
 */
using Dalvovo.Utils;
using UnityEngine;
using VContainer.Unity;

namespace Dalvovo
{
    public class SimulationManager : IInitializable
    {
        public SimulationInfo SimulationInfo { get; private set; }

        private const string _path = "/configuration/SimulationInfo.xml";

        public void Initialize()
        {
            var path = Application.dataPath + _path;

            SimulationInfo = XMLUtils.ParseMessageFromFile<SimulationInfo>(path);
            Debug.Log(SimulationInfo.ToString());
        }
    }
}
