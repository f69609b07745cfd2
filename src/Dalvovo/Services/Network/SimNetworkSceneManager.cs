/*
 * Wraps the Netcode scene manager. The constructor forces single-mode client synchronization and
 * relays the load-complete event to this wrapper's own subscribers, while load and unload calls
 * pass through unchanged. Dispose removes the relay and disposes the wrapped manager.
 */
using Unity.Netcode;
using UnityEngine.SceneManagement;

namespace Dalvovo.Services.Network
{
    public class SimNetworkSceneManager
    {
        public delegate void OnLoadCompleteDelegateHandler(ulong clientId, string sceneName, LoadSceneMode loadSceneMode);

        private NetworkSceneManager _sceneManager;
       
        public event OnLoadCompleteDelegateHandler OnLoadComplete;

        public SimNetworkSceneManager(NetworkSceneManager sceneManager)
        {
            this._sceneManager = sceneManager;
            _sceneManager.SetClientSynchronizationMode(LoadSceneMode.Single);
            _sceneManager.OnLoadComplete += SceneManager_OnLoadComplete;
        }

        public void LoadScene(string sceneName, LoadSceneMode loadSceneMode)
        {
            _sceneManager.LoadScene(sceneName, loadSceneMode);
        }

        private void SceneManager_OnLoadComplete(ulong clientId, string sceneName, LoadSceneMode loadSceneMode)
        {
            OnLoadComplete?.Invoke(clientId, sceneName, loadSceneMode);
        }

        public void UnloadScene(Scene scene)
        {
            _sceneManager.UnloadScene(scene);
        }

        public void Dispose()
        {
            _sceneManager.OnLoadComplete -= SceneManager_OnLoadComplete;
            _sceneManager.Dispose();
        }
    }
}
