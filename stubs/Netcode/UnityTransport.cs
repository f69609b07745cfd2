// Loopback-only stand-in for the networking library's transport (Unity Transport), written from the
// project's calls: connection data only.
using System;

namespace Unity.Netcode.Transports.UTP
{
    public class UnityTransport : NetworkTransport
    {
        [Serializable]
        public struct ConnectionAddressData
        {
            public string Address;
            public ushort Port;
        }

        public ConnectionAddressData ConnectionData = new ConnectionAddressData { Address = "127.0.0.1", Port = 7777 };

        public void SetConnectionData(string ipv4Address, ushort port)
        {
            ConnectionData.Address = ipv4Address;
            ConnectionData.Port = port;
        }
    }
}
