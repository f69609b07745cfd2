using Unity.Netcode;
using UnityEngine;

/// <summary>
/// A client's avatar; it is in its runtime collection while it is spawned on the network.
/// </summary>
[RequireComponent(typeof(NetworkObject))]
public class ClientPlayerAvatar : NetworkBehaviour
{
    [SerializeField]
    private ClientPlayerAvatarRuntimeCollection m_PlayerAvatars;

    public override void OnNetworkSpawn()
    {
        m_PlayerAvatars.Add(this);
    }

    public override void OnNetworkDespawn()
    {
        m_PlayerAvatars.Remove(this);
    }
}
