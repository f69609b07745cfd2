// Stand-in for the engine's (Unity's) scene management, written from what the project calls. Host-facing:
// SceneManager.AddBuildScene lists a build-settings scene path and what building that scene creates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public string path { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get; internal set; }

        public bool IsValid() => name != null;

        public override string ToString() => name;
    }

    public static class SceneManager
    {
        private static readonly List<(string path, Action build)> _buildScenes = new List<(string, Action)>();
        private static readonly List<Scene> _loaded = new List<Scene>();

        internal static Scene DontDestroyOnLoadScene => new Scene { name = "DontDestroyOnLoad", path = "", buildIndex = -1, isLoaded = true };

        /// <summary>
        /// The scene that new objects go to: the one being built, or the first loaded one.
        /// </summary>
        internal static Scene CurrentScene { get; private set; } = NewMainScene();

        public static int sceneCountInBuildSettings => _buildScenes.Count;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Host-facing: adds a scene to the build settings; build creates what the scene holds.
        /// </summary>
        public static void AddBuildScene(string path, Action build) => _buildScenes.Add((path, build));

        /// <summary>
        /// Builds the scene's content at once; Single first destroys what the loaded scenes hold, except
        /// objects kept with DontDestroyOnLoad.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var index = _buildScenes.FindIndex(s => s.path == sceneName || Path.GetFileNameWithoutExtension(s.path) == sceneName);
            if (index < 0) throw new ArgumentException($"Scene '{sceneName}' is not in the build settings");
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in Engine.LiveObjects().Where(go => go.transform.parent is null && go.scene.name != DontDestroyOnLoadScene.name))
                    Object.Destroy(go);
                _loaded.Clear();
            }
            var scene = new Scene { name = Path.GetFileNameWithoutExtension(_buildScenes[index].path), path = _buildScenes[index].path, buildIndex = index, isLoaded = true };
            _loaded.Add(scene);
            var previous = CurrentScene;
            CurrentScene = scene;
            try
            {
                _buildScenes[index].build?.Invoke();
            }
            finally
            {
                CurrentScene = previous;
            }
            Debug.Log($"Scene [{scene.name}] loaded ({mode})");
            sceneLoaded?.Invoke(scene, mode);
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            foreach (var go in Engine.LiveObjects().Where(go => go.transform.parent is null && go.scene.name == scene.name))
                Object.Destroy(go);
            _loaded.RemoveAll(s => s.name == scene.name);
            return new AsyncOperation();
        }

        /// <summary>
        /// The loaded scenes, in load order.
        /// </summary>
        public static IReadOnlyList<Scene> LoadedScenes => _loaded;

        internal static string BuildScenePath(int index) => _buildScenes[index].path;

        internal static void ResetScenes()
        {
            _buildScenes.Clear();
            _loaded.Clear();
            CurrentScene = NewMainScene();
        }

        private static Scene NewMainScene() => new Scene { name = "Main", path = "Main", buildIndex = -1, isLoaded = true };
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) =>
            buildIndex >= 0 && buildIndex < SceneManager.sceneCountInBuildSettings ? SceneManager.BuildScenePath(buildIndex) : "";
    }
}
