// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): keeps the names of the loaded scenes and the
// active one, raises sceneLoaded/sceneUnloaded/activeSceneChanged. A scene has no content here; loading one Single
// destroys the root objects of the scenes it replaces (not those given to DontDestroyOnLoad), as Unity does. Async
// loads finish on the next frame (held at 0.9 while allowSceneActivation is false).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal const string DontDestroyOnLoadSceneName = "DontDestroyOnLoad";
        private const string FirstSceneName = "Main";

        private static readonly List<string> loadedScenes = new List<string> { FirstSceneName };
        private static string activeScene = FirstSceneName;

        /// <summary>Scene names by build index (the start may fill it; a name not in it gets the next index).</summary>
        public static readonly List<string> BuildScenes = new List<string>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static string ActiveSceneName => activeScene;

        internal static float LevelLoadTime { get; private set; }

        internal static bool IsLoaded(string name) => loadedScenes.Contains(name);

        public static int sceneCount => loadedScenes.Count;

        public static int sceneCountInBuildSettings => BuildScenes.Count;

        private static readonly Dictionary<string, string> paths = new Dictionary<string, string>();

        /// <summary>A scene is named by its file name; a path ("Assets/Scenes/X.unity") is kept as its path.</summary>
        private static string Normalize(string nameOrPath)
        {
            if (nameOrPath == null || (!nameOrPath.Contains("/") && !nameOrPath.EndsWith(".unity"))) return nameOrPath;
            string name = System.IO.Path.GetFileNameWithoutExtension(nameOrPath);
            paths[name] = nameOrPath;
            return name;
        }

        internal static string PathOf(string name) => name != null && paths.TryGetValue(name, out string p) ? p : "Assets/Scenes/" + name + ".unity";

        private static Scene Make(string name)
        {
            if (name == null) return default;
            int index = BuildScenes.IndexOf(name);
            return new Scene(name, index);
        }

        private static string NameOf(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= BuildScenes.Count) throw new ArgumentException("Scene with build index " + buildIndex + " is not in the build settings.");
            return BuildScenes[buildIndex];
        }

        public static Scene GetActiveScene() => Make(activeScene);

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid() || !loadedScenes.Contains(scene.name)) return false;
            Scene old = GetActiveScene();
            activeScene = scene.name;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static Scene GetSceneAt(int index) => Make(loadedScenes[index]);

        public static Scene GetSceneByName(string name)
        {
            name = Normalize(name);
            return name == DontDestroyOnLoadSceneName || loadedScenes.Contains(name) ? Make(name) : default;
        }

        public static Scene GetSceneByBuildIndex(int buildIndex) => GetSceneByName(NameOf(buildIndex));

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(NameOf(sceneBuildIndex), mode);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Finish(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(NameOf(sceneBuildIndex), mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            op.progress = 0.9f;
            UnityHost.When(() => op.allowSceneActivation, () =>
            {
                Finish(sceneName, mode);
                op.Complete();
            });
            return op;
        }

        private static void Finish(string sceneName, LoadSceneMode mode)
        {
            sceneName = Normalize(sceneName);
            if (mode == LoadSceneMode.Single)
            {
                foreach (string old in loadedScenes.ToList())
                {
                    foreach (GameObject root in Make(old).GetRootGameObjects()) UnityHost.DestroyNow(root);
                    loadedScenes.Remove(old);
                    sceneUnloaded?.Invoke(Make(old));
                }
            }
            if (!loadedScenes.Contains(sceneName)) loadedScenes.Add(sceneName);
            Scene scene = Make(sceneName);
            if (mode == LoadSceneMode.Single)
            {
                Scene old = GetActiveScene();
                activeScene = sceneName;
                LevelLoadTime = Time.time;
                activeSceneChanged?.Invoke(old, scene);
            }
            Debug.Log("[SceneManager] loaded scene " + sceneName + " (" + mode + ")");
            sceneLoaded?.Invoke(scene, mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            sceneName = Normalize(sceneName);
            var op = new AsyncOperation();
            if (!loadedScenes.Contains(sceneName))
            {
                Debug.LogError("Scene to unload is invalid: " + sceneName);
                return null;
            }
            UnityHost.When(() => true, () =>
            {
                foreach (GameObject root in Make(sceneName).GetRootGameObjects()) UnityHost.DestroyNow(root);
                loadedScenes.Remove(sceneName);
                if (activeScene == sceneName && loadedScenes.Count > 0) SetActiveScene(Make(loadedScenes[0]));
                Debug.Log("[SceneManager] unloaded scene " + sceneName);
                sceneUnloaded?.Invoke(Make(sceneName));
                op.Complete();
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(NameOf(sceneBuildIndex));

        public static AsyncOperation UnloadSceneAsync(Scene scene) => UnloadSceneAsync(scene.name);

        internal static void ResetScenes()
        {
            loadedScenes.Clear();
            loadedScenes.Add(FirstSceneName);
            activeScene = FirstSceneName;
            LevelLoadTime = 0f;
        }
    }
}
