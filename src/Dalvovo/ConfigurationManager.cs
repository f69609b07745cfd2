/*
 * Loads the application configuration from an XML file under Unity's data folder when VContainer
 * calls Initialize. It also keeps the injected LoadAssetsFrom value for other code to read, and
 * Info stays null until Initialize has run.
 */
using Dalvovo.Utils;
using UnityEngine;
using VContainer;
using VContainer.Unity;
using Dalvovo.Configuration;

namespace Dalvovo
{
    public class ConfigurationManager : IInitializable
    {
        /// <summary>
        /// GlobalInstaller supplies this value by the parameter name loadAssetsFrom, so renaming
        /// the parameter breaks that binding.
        /// </summary>
        [Inject]
        private void Resolve(LoadAssetsFrom loadAssetsFrom)
        {
            LoadAssetsFrom = loadAssetsFrom;
        }

        public ConfigurationInfo Info { get; private set; }
        public LoadAssetsFrom LoadAssetsFrom { get; private set; }

        private const string _path = "/configuration/ConfigurationInfo.xml";

        public enum SimulationType
        {
            NONE = 0,
            MENU = 1,
            XML = 2,
            TELEMATICS = 3
        }

        public void Initialize()
        {
            // Application.dataPath has no trailing slash, which is why _path starts with one.
            var path = Application.dataPath + _path;
            Info = XMLUtils.ParseMessageFromFile<ConfigurationInfo>(path);
            Debug.Log(Info.ToString());
        }
    }
}
