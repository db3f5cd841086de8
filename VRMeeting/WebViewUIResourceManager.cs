/*
 * Caches prefabs loaded from the WebBrowser folder under Resources and hands each one to a
 * callback. Only names listed in prefabNames are served: Awake turns them into keys with null
 * values. GetPrefabByName starts a coroutine that loads a null entry asynchronously, stores it,
 * then invokes the callback, and later requests for that name reuse the cached asset. The static
 * instance is set in Awake and cleared in OnDestroy, so it is null before Awake and after
 * destruction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VRMeeting
{
    public class WebViewUIResourceManager : MonoBehaviour
    {
        private static WebViewUIResourceManager webViewUIResourceManager;

        public static WebViewUIResourceManager instance
        {
            get
            {
                if (webViewUIResourceManager != null)
                {
                    return webViewUIResourceManager;
                }
                else
                {
                    return null;
                }
            }
        }

        [SerializeField] public List<string> prefabNames;
        [SerializeField] public Dictionary<string, GameObject> resourcePrefabs;

        private void Awake()
        {
            webViewUIResourceManager = this;
            // A duplicate name in prefabNames makes Dictionary.Add throw.
            resourcePrefabs = new Dictionary<string, GameObject>();
            foreach (string prefabName in prefabNames)
            {
                resourcePrefabs.Add(prefabName, null);
            }
        }

        private void OnDestroy()
        {
            Debug.Log("WebViewUIResourceManager::OnDestroy");
            webViewUIResourceManager = null;
        }

        public void GetPrefabByName(string prefabName, System.Action<GameObject> callback)
        {
            Debug.Log("[WebViewUIResourceManager::GetPrefabByName] prefabName:" + prefabName);
            StartCoroutine(GetPrefabCoroutine(prefabName, callback));
        }

        /// <summary>
        /// An unknown name logs a warning and the callback is never called. A load that yields
        /// nothing usable (missing, or not a GameObject) leaves the entry null, logs an error and
        /// skips the callback, so the next request loads again.
        /// </summary>
        private IEnumerator GetPrefabCoroutine(string prefabName, System.Action<GameObject> callback)
        {
            if (!resourcePrefabs.ContainsKey(prefabName))
            {
                Debug.LogWarning("[WebViewUIResourceManager::GetPrefabCoroutine] -- not find a key:" + prefabName);
                yield break;
            }
            if (resourcePrefabs[prefabName] == null)
            {
                Debug.Log("[WebViewUIResourceManager::GetPrefabCoroutine] LoadAsync");
                var request = Resources.LoadAsync("WebBrowser/" + prefabName);
                while (!request.isDone)
                {
                    Debug.Log(string.Format("[WebViewUIResourceManager::GetPrefabCoroutine] LoadAsync progress: {0}", request.isDone));
                    yield return null;
                }
                resourcePrefabs[prefabName] = request.asset as GameObject;
                Debug.Log("[WebViewUIResourceManager::GetPrefabCoroutine] LoadAsync success");
            }
            // For an already cached prefab the coroutine reaches this point before its first
            // yield, so the callback runs inside the GetPrefabByName call.
            if (resourcePrefabs[prefabName] != null)
            {
                callback.Invoke(resourcePrefabs[prefabName]);
            }
            else
            {
                Debug.LogError("[WebViewUIResourceManager::GetPrefabCoroutine] prefabName:" + prefabName);
            }
        }
    }
}
