// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): keeps the names of the loaded scenes and the
// active one and raises sceneLoaded. A scene has no content here; loading one Single destroys the root objects of the
// scenes it replaces (not those given to DontDestroyOnLoad), as Unity does. Async loads and unloads finish on the
// next frame. A scene loaded by path ("Assets/Scenes/X.unity") is named by its file name.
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
        private static readonly Dictionary<string, string> paths = new Dictionary<string, string>();
        private static string activeScene = FirstSceneName;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static string ActiveSceneName => activeScene;

        internal static bool IsLoaded(string name) => loadedScenes.Contains(name);

        private static string Normalize(string nameOrPath)
        {
            if (nameOrPath == null || (!nameOrPath.Contains("/") && !nameOrPath.EndsWith(".unity"))) return nameOrPath;
            string name = System.IO.Path.GetFileNameWithoutExtension(nameOrPath);
            paths[name] = nameOrPath;
            return name;
        }

        internal static string PathOf(string name) => paths.TryGetValue(name, out string p) ? p : "Assets/Scenes/" + name + ".unity";

        public static Scene GetActiveScene() => new Scene(activeScene);

        public static Scene GetSceneByName(string name)
        {
            name = Normalize(name);
            return name == DontDestroyOnLoadSceneName || loadedScenes.Contains(name) ? new Scene(name) : default;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Finish(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            op.progress = 0.9f;
            UnityHost.When(() => true, () =>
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
                    foreach (GameObject root in new Scene(old).GetRootGameObjects()) UnityHost.DestroyNow(root);
                    loadedScenes.Remove(old);
                }
                activeScene = sceneName;
            }
            if (!loadedScenes.Contains(sceneName)) loadedScenes.Add(sceneName);
            Debug.Log("[SceneManager] loaded scene " + sceneName + " (" + mode + ")");
            sceneLoaded?.Invoke(new Scene(sceneName), mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            sceneName = Normalize(sceneName);
            if (!loadedScenes.Contains(sceneName))
            {
                Debug.LogError("Scene to unload is invalid: " + sceneName);
                return null;
            }
            var op = new AsyncOperation();
            UnityHost.When(() => true, () =>
            {
                foreach (GameObject root in new Scene(sceneName).GetRootGameObjects()) UnityHost.DestroyNow(root);
                loadedScenes.Remove(sceneName);
                if (activeScene == sceneName && loadedScenes.Count > 0) activeScene = loadedScenes[0];
                Debug.Log("[SceneManager] unloaded scene " + sceneName);
                op.Complete();
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene) => UnloadSceneAsync(scene.name);

        internal static void ResetScenes()
        {
            loadedScenes.Clear();
            loadedScenes.Add(FirstSceneName);
            paths.Clear();
            activeScene = FirstSceneName;
        }
    }
}
