/*
 * On network spawn, every copy of the avatar that the local client does not own turns off its
 * AudioListener and Camera. Only the owned avatar keeps hearing and rendering.
 */
using Unity.Netcode;
using UnityEngine;

public class ComponentsAvatarController : NetworkBehaviour
{
    public AudioListener Listener;
    public Camera Camera;

    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();
        if(!IsOwner)
        {
            Listener.enabled = false;
            Camera.enabled = false;
        }
    }
}
