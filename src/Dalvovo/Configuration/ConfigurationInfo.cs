/*
 * Holds the simulation info type string, serialized as an element under a ConfigurationInfo XML
 * root.
 */
using System.Xml.Serialization;

namespace Dalvovo.Configuration
{
    [XmlRoot("ConfigurationInfo")]
    public class ConfigurationInfo
    {
        [XmlElement()]
        private string simulationInfoType;
        public string SimulationInfoType { get => simulationInfoType; set => simulationInfoType = value; }
    }
}
