/*
 * Registers every spawned player object in a shared PersistentPlayerRuntimeCollection asset and
 * names it after its owner, so owner 3 gives PersistentPlayer3. Removal runs on both despawn and
 * destroy, so an object destroyed without a network despawn still leaves the collection.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Unity.Gameplay.Configuration;
using Unity.Netcode;
using UnityEngine;

namespace Dalvovo.Services.Network
{
    [RequireComponent(typeof(NetworkObject))]
    public class PersistentPlayer : NetworkBehaviour
    {
        [SerializeField]
        private AvatarRegistry avatarRegistry;
       
        [SerializeField]
        private PersistentPlayerRuntimeCollection m_PersistentPlayerRuntimeCollection;

        public NetworkAvatar Avatar { get; private set; }
        public GameObject PlayerAvatar { get; internal set; }


        public override void OnNetworkSpawn()
        {
            gameObject.name = $"PersistentPlayer{OwnerClientId}";
            m_PersistentPlayerRuntimeCollection.Add(this);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            RemovePersistentPlayer();
        }

        public override void OnNetworkDespawn()
        {
            RemovePersistentPlayer();
        }

        private void RemovePersistentPlayer()
        {
            m_PersistentPlayerRuntimeCollection.Remove(this);
        }
    }
}
