/*
 * Holds the scenery, spawn point and vehicle chosen for a simulation, for use with XmlSerializer
 * under a SimulationInfo root element.
 */
using System.Xml.Serialization;

[XmlRoot("SimulationInfo")]
public class SimulationInfo
{
    [XmlElement]
    private string scenery;
    [XmlElement]
    private int spawnPoint;
    [XmlElement]
    private string vehicle;

    public string Scenery { get => scenery; set => scenery = value; }
    public int SpawnPoint { get => spawnPoint; set => spawnPoint = value; }
    public string Vehicle { get => vehicle; set => vehicle = value; }
}
