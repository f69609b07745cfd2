/*
 * Network-serializable message with no fields; NetworkSerialize reads and writes nothing, so its
 * payload is empty.
 */
using System.Net.Sockets;
using Unity.Netcode;
using UnityEngine;
using VContainer;

public struct DiscoveryBroadcastData :INetworkSerializable
{
    public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
    {
    }
}
