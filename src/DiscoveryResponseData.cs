/*
 * Network-serializable reply carrying a port, a server name and a workflow state.
 */
using System.Net.Sockets;
using Unity.Netcode;
using UnityEngine;

public struct DiscoveryResponseData : INetworkSerializable
{
    public ushort Port;
    public string ServerName;
    public ushort WorkflowState;
    public float LastTimeStamp;
        
    /// <summary>
    /// Port, ServerName and WorkflowState are read or written in this order, and both ends must use
    /// the same order.
    /// </summary>
    public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
    {
        serializer.SerializeValue(ref Port);
        serializer.SerializeValue(ref ServerName);
        serializer.SerializeValue(ref WorkflowState);
    }
}
