// Loopback-only stand-in for the networking library (Unity Netcode), written from the project's calls:
// the manager's configuration and the transport base class.
using System;
using UnityEngine;

namespace Unity.Netcode
{
    [Serializable]
    public class NetworkConfig
    {
        /// <summary>
        /// The transport whose connection data the manager listens at or connects to; when null, the
        /// manager takes the transport component on its own GameObject.
        /// </summary>
        public NetworkTransport NetworkTransport;

        /// <summary>
        /// What a client sends to the host's approval callback as the request payload.
        /// </summary>
        public byte[] ConnectionData = new byte[0];
    }

    /// <summary>
    /// Base of the transports; the stand-in's manager does the (loopback TCP) work itself.
    /// </summary>
    public abstract class NetworkTransport : MonoBehaviour
    {
    }
}
