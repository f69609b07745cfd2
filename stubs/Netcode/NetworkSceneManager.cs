// Loopback-only stand-in for the networking library (Unity Netcode), written from the project's calls:
// the scene manager, which loads through the engine stand-in's SceneManager and reports OnLoadComplete
// at the start of the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Unity.Netcode
{
    public enum SceneEventProgressStatus
    {
        None,
        Started,
        ServerOnlyAction,
        InvalidSceneName,
        SceneNotLoaded
    }

    public class NetworkSceneManager : IDisposable
    {
        public delegate void OnLoadCompleteDelegateHandler(ulong clientId, string sceneName, LoadSceneMode loadSceneMode);

        public delegate void OnUnloadCompleteDelegateHandler(ulong clientId, string sceneName);

        private readonly NetworkManager _networkManager;
        private readonly Queue<Action> _pending = new Queue<Action>();

        internal NetworkSceneManager(NetworkManager networkManager)
        {
            _networkManager = networkManager;
        }

        public event OnLoadCompleteDelegateHandler OnLoadComplete;
        public event OnUnloadCompleteDelegateHandler OnUnloadComplete;

        public LoadSceneMode ClientSynchronizationMode { get; private set; } = LoadSceneMode.Single;

        public void SetClientSynchronizationMode(LoadSceneMode mode) => ClientSynchronizationMode = mode;

        /// <summary>
        /// Server only. Loads at once; OnLoadComplete(LocalClientId, sceneName, mode) comes next frame.
        /// </summary>
        public SceneEventProgressStatus LoadScene(string sceneName, LoadSceneMode loadSceneMode)
        {
            if (!_networkManager.IsServer)
            {
                Debug.LogError("NetworkSceneManager: only the server loads scenes");
                return SceneEventProgressStatus.ServerOnlyAction;
            }
            try
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, loadSceneMode);
            }
            catch (ArgumentException e)
            {
                Debug.LogError($"NetworkSceneManager: {e.Message}");
                return SceneEventProgressStatus.InvalidSceneName;
            }
            var clientId = _networkManager.LocalClientId;
            _pending.Enqueue(() => OnLoadComplete?.Invoke(clientId, sceneName, loadSceneMode));
            return SceneEventProgressStatus.Started;
        }

        /// <summary>
        /// Server only. Unloads at once; OnUnloadComplete(LocalClientId, sceneName) comes next frame.
        /// </summary>
        public SceneEventProgressStatus UnloadScene(Scene scene)
        {
            if (!_networkManager.IsServer)
            {
                Debug.LogError("NetworkSceneManager: only the server unloads scenes");
                return SceneEventProgressStatus.ServerOnlyAction;
            }
            if (!scene.IsValid() || !scene.isLoaded) return SceneEventProgressStatus.SceneNotLoaded;
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(scene);
            var clientId = _networkManager.LocalClientId;
            var sceneName = scene.name;
            _pending.Enqueue(() => OnUnloadComplete?.Invoke(clientId, sceneName));
            return SceneEventProgressStatus.Started;
        }

        /// <summary>
        /// Raises the events queued before this frame; those queued by their handlers wait for the next.
        /// </summary>
        internal void Poll()
        {
            for (var count = _pending.Count; count > 0 && _pending.Count > 0; count--)
            {
                try
                {
                    _pending.Dequeue()();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public void Dispose()
        {
            _pending.Clear();
            OnLoadComplete = null;
            OnUnloadComplete = null;
        }
    }
}
