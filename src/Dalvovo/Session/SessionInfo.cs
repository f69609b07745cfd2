using System.Xml.Serialization;

namespace Dalvovo.Session
{
    /// <summary>
    /// Represents the session information for the network, including details about the network connection type, connection ID,
    /// IP address, port, and a list of network connections.
    /// </summary>
    [XmlRoot("SessionInfo")]
    public class SessionInfo
    {
        /// <summary>
        /// Type of network connection.
        /// </summary>
        [XmlElement]
        public string NetworkConnectionType;

        /// <summary>
        /// Identifier for the network connection.
        /// </summary>
        [XmlElement]
        public int NetworkConnectionId;

        /// <summary>
        /// IP address of the network connection.
        /// </summary>
        [XmlElement]
        public string Ip;

        /// <summary>
        /// Port number of the network connection.
        /// </summary>
        [XmlElement]
        public string Port;

        /// <summary>
        /// Array of network connections with each element being a NetworkConnection object.
        /// </summary>
        [XmlArray("NetworkConnections"), XmlArrayItem("Connection")]
        public NetworkConnection[] NetworkConnections;
    }

    /// <summary>
    /// Represents the network connection with its ID, type, IP address, and port.
    /// </summary>
    public class NetworkConnection
    {
        /// <summary>
        /// Unique identifier for the network connection.
        /// </summary>
        [XmlAttribute]
        public int NetworkConnectionId;

        /// <summary>
        /// Type of the network connection.
        /// </summary>
        [XmlAttribute]
        public string NetworkConnectionType;

        /// <summary>
        /// IP address of the network connection.
        /// </summary>
        [XmlAttribute]
        public string Ip;

        /// <summary>
        /// Port number of the network connection.
        /// </summary>
        [XmlAttribute]
        public string Port;
    }
}
