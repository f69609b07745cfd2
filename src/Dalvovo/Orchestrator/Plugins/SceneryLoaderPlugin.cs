/*
 * Loads every build-settings scene whose path contains the current simulation's scenery name,
 * additively and one at a time through the network scene manager. Initialize fills a queue,
 * holding back lighting scenes so that the first one found loads last, then starts the first load.
 * Each completion callback unsubscribes itself and starts the next load. After the last one the
 * plugin collects garbage, unloads unused assets and reports itself initialized. The queue and the
 * single OnLoadComplete subscription are the state these steps share.
 */
using System.Collections.Generic;
using System.Linq;
using Dalvovo.Services.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using VContainer;

namespace Dalvovo.Orchestrator.Plugins
{
    public class SceneryLoaderPlugin : BaseOrchestratorPlugin, ISceneryLoaderPlugin
    {
        private SimulationManager _simulationManager;
        private INetworkService _networkService;

        /// <summary>
        /// Scene paths still to load, front first; EnqueueScenes rebuilds it on each Initialize.
        /// </summary>
        private Queue<string> sceneriesToLoad;
        private const string LightingSuffix = "_lighting";

        public string ServiceName => GetType().ToString();
        public override void Initialize()
        {
            base.Initialize();
            EnqueueScenes();
            LoadScene();
        }

        #region DI

        [Inject]
        // ReSharper disable once UnusedMember.Local
        private void Resolve(SimulationManager simulationManager, INetworkService networkService)
        {
            _simulationManager = simulationManager;
            _networkService = networkService;
        }

        #endregion DI

        #region Scenes

        private void EnqueueScenes()
        {
            string simScenery = _simulationManager.SimulationInfo.Scenery;
            sceneriesToLoad = new Queue<string>();
            var sceneNames = GetScenes(simScenery);
            // With no matching scene the failure is reported and the queue stays empty, so the
            // following LoadScene call starts nothing.
            if (sceneNames.Count == 0)
            {
                Debug.LogError("No existen escenas para " + simScenery);
                Failed(ErrorCodes.CODE_SCENE_ORCHESTRATOR_PLUGIN_NOT_INITIALIZED, "No existen escenas para " + simScenery);
            }

            foreach (string scene in sceneNames)
            {
                // The suffix test is case-insensitive and runs on the whole path, so a path ending
                // in "Town_Lighting.unity" is held back here.
                if (!scene.ToLowerInvariant().Contains(LightingSuffix))
                {
                    sceneriesToLoad.Enqueue(scene);
                }
            }

            // Only the first lighting scene found is queued, and it goes after all others: for
            // Town.unity, Town_Lighting.unity and Town_Props.unity the load order becomes Town,
            // Town_Props, Town_Lighting.
            if (sceneNames.Any(scn => scn.ToLowerInvariant().Contains(LightingSuffix)))
            {
                sceneriesToLoad.Enqueue(sceneNames.First(scn => scn.ToLowerInvariant().Contains(LightingSuffix)));
            }
        }

        private List<string> GetScenes(string sceneryName)
        {
            var scenePaths = new List<string>();
            // Walks every scene in build settings by index; the match below is a case-sensitive
            // substring test on the full asset path.
            for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
            {
                var path = SceneUtility.GetScenePathByBuildIndex(i);
                if (path.Contains(sceneryName))
                {
                    if (!scenePaths.Contains(sceneryName))
                    {
                        scenePaths.Add(path);
                    }
                }
            }

            return scenePaths;
        }

        private void LoadScene()
        {
            if(sceneriesToLoad.Count > 0)
            {
                string sceneName = sceneriesToLoad.Dequeue();
                LoadScene(sceneName, LoadSceneMode.Additive);
            }
        }

        private void LoadScene(string sceneName, LoadSceneMode loadSceneMode)
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                Debug.LogError(ServiceName + " Scene name is empty or null loading scene");
                // An empty name still calls the completion handler, with client id 0, so the queue
                // keeps advancing instead of stalling.
                OnSceneLoadComplete(0, string.Empty, loadSceneMode);
                return;
            }

            // LastIndexOf runs on the original path: "Assets/Scenes/Town.unity" becomes
            // "Assets/Scenes/Town", and removing the first 14 characters leaves "Town". With no
            // slash, LastIndexOf gives -1 and nothing is removed.
            sceneName = sceneName.Replace(".unity", "").Remove(0, sceneName.LastIndexOf("/") + 1);
            LoadNetworkScene(sceneName, loadSceneMode);
        }

        private void LoadNetworkScene(string sceneName, LoadSceneMode loadSceneMode)
        {
            // Subscribing just before each load and unsubscribing in the handler keeps one handler
            // attached per pending load.
            _networkService.NetworkSceneManager.OnLoadComplete += OnSceneLoadComplete;
            _networkService.NetworkSceneManager.LoadScene(sceneName, loadSceneMode);
        }

        private void OnSceneLoadComplete(ulong clientId, string sceneName, LoadSceneMode loadSceneMode)
        {
            _networkService.NetworkSceneManager.OnLoadComplete -= OnSceneLoadComplete;
            // More scenes queued means the next load starts; only an empty queue reaches
            // FinishLoad.
            if (sceneriesToLoad.Any())
            {
                LoadScene();
                return;
            }

            FinishLoad();
        }

        public void UnloadScene(Scene scene)
        {
            _networkService.NetworkSceneManager.UnloadScene(scene);
        }

        #endregion Scenes

        private void FinishLoad()
        {
            // Runs once, after the queue empties: it frees memory left over from loading and then
            // signals the orchestrator.
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
            Initialized();
        }

        public override void Dispose()
        {
            // Detaches the handler in case a load is still pending; the null check covers a
            // network service whose scene manager is already gone.
            if (_networkService.NetworkSceneManager != null)
            {
                _networkService.NetworkSceneManager.OnLoadComplete -= OnSceneLoadComplete;
            }
            Disposed();
        }

        public event SceneryLoaded OnSceneryLoaded;
    }
}
