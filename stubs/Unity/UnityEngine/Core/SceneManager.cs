// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): keeps the names of the loaded scenes and the
// active one and raises sceneLoaded. A scene has no content here; loading one Single destroys the root objects of the
// scenes it replaces (not those given to DontDestroyOnLoad), as Unity does. Async loads finish on the next
// frame. A scene loaded by path ("Assets/Scenes/X.unity") is named by its file name.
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

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static string ActiveSceneName => activeScene;

        private static string Normalize(string nameOrPath)
        {
            if (nameOrPath == null || (!nameOrPath.Contains("/") && !nameOrPath.EndsWith(".unity"))) return nameOrPath;
            return System.IO.Path.GetFileNameWithoutExtension(nameOrPath);
        }

        public static Scene GetActiveScene() => new Scene(activeScene);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        /// <summary>
        /// Every name loads here, since scenes hold no content; Unity logs an error and returns
        /// null for a scene missing from the build settings.
        /// </summary>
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
                // Replaced scenes raise no sceneUnloaded here, which Unity raises for each scene
                // it unloads.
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

        internal static void ResetScenes()
        {
            loadedScenes.Clear();
            loadedScenes.Add(FirstSceneName);
            activeScene = FirstSceneName;
        }
    }
}
