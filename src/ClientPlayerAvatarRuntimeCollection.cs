/*
 * Asset type, creatable from Unity's Create menu, holding a RuntimeCollection of
 * ClientPlayerAvatar.
 */
using UnityEngine;

[CreateAssetMenu]
public class ClientPlayerAvatarRuntimeCollection : RuntimeCollection<ClientPlayerAvatar>
{

}
