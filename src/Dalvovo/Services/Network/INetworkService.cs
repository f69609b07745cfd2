/*
 * Global networking service exposing a host, client or none mode, a server-started event, a scene
 * manager, and prefab spawning that reports through a callback.
 */
using System;
using Unity.Netcode;
using UnityEngine;
using VContainer.Unity;

namespace Dalvovo.Services.Network
{
    public enum NETWORK_MODE {
        NONE,
        HOST,
        CLIENT,
    }
    public interface INetworkService: IGlobalService
    {
        public event Action OnServerStarted;
        public NETWORK_MODE NetworkMode { get; }

        public SimNetworkSceneManager NetworkSceneManager { get; }

        public void Spawn(GameObject prefab, System.Action<GameObject> onSpawn);

    }
}
