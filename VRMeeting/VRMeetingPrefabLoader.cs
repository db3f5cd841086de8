/*
 * Loads and caches one settings asset for each meeting phase (init, common, lobby, in-meeting),
 * taking it either from Resources or from Addressables. The MonoBehaviour holds the inspector
 * configuration and starts the coroutines. A lazily built policy object does the loading and keeps
 * a lookup of loaded assets keyed by source type. Callers check isLoaded or fetch the asset as
 * object and cast it themselves. Each completion callback runs only after the nested load
 * coroutine has finished, usually on a later frame.
 */
using UnityEngine.AddressableAssets;
using System.Linq;
using UnityEngine;
using System;
using CommonComponent;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using VRMeeting.Events.Multiplayer;
using VRMeeting.InitPrefabs;
using VRMeeting.CommonPrefabs;
using VRMeeting.LobbyPrefabs;
using VRMeeting.InMeetingPrefabs;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace VRMeeting
{
    /// <summary>
    /// One configuration entry per source type: loadingSetting decides whether the resource path or
    /// the AssetReference is used, and the other field is ignored.
    /// </summary>
    [Serializable]
    public class PrefabObjectInfo
    {
        public PrefabSourceType sourceType;
        public PrefabComponentLoading loadingSetting;
        public string prefabComponentsResourcePath;
        public AssetReference prefabComponentAssets;

    }

    public class VRMeetingPrefabLoader : MonoBehaviour
    {
        public VRMeetingPrefabPlatformSet platformSetting;
        public PrefabObjectInfo[] prefabObjectInfo;


        /// <summary>
        /// Built from prefabObjectInfo on first access through LoaderPolicy. A policy assigned
        /// before that replaces the inspector array entirely.
        /// </summary>
        VRMeetingPrefabLoaderPolicy loaderPolicy = null;

        public VRMeetingPrefabLoaderPolicy LoaderPolicy
        {
            get
            {
                if (loaderPolicy == null)
                {
                    loaderPolicy = new VRMeetingPrefabLoaderPolicy(prefabObjectInfo);
                }
                return loaderPolicy;
            }
            set
            {
                loaderPolicy = value;
            }
        }

        public void UnloadPrefabSource(PrefabSourceType type)
        {
            LoaderPolicy.UnloadPrefabSource(type);
        }


        public bool isLoaded(PrefabSourceType type)
        {
            return LoaderPolicy.isLoaded(type);
        }

        public object GetPrefabAssets(PrefabSourceType type)
        {
            return LoaderPolicy.GetPrefabAssets(type);
        }
        #region Load VRMeeting Prefab
        public void LoadInitPrefab(Action loadingCompleteCallback)
        {
            StartCoroutine(LoadInitPrefabCoroutine(loadingCompleteCallback));
        }
        public void LoadCommonPrefab(Action loadingCompleteCallback)
        {
            StartCoroutine(LoadCommonPrefabCoroutine(loadingCompleteCallback));
        }
        public void LoadLobbyPrefab(Action loadingCompleteCallback)
        {
            StartCoroutine(LoadLobbyPrefabCoroutine(loadingCompleteCallback));
        }
        public void LoadInMeetingPrefab(Action loadingCompleteCallback)
        {
            StartCoroutine(LoadInMeetingPrefabCoroutine(loadingCompleteCallback));
        }

        public void UnloadInMeetingPrefab() {
            loaderPolicy.UnloadPrefabSource(PrefabSourceType.InMeetingPrefab);
        }

        public void UnloadLobbyPrefab() {
            loaderPolicy.UnloadPrefabSource(PrefabSourceType.LobbyPrefab);
        }
        /// <summary>
        /// Unity runs the returned IEnumerator as a nested coroutine, so the callback waits for the
        /// load to finish, or runs at once when the type is already cached.
        /// </summary>
        IEnumerator LoadInitPrefabCoroutine(Action loadingCompleteCallback)
        {
            yield return LoaderPolicy.LoadPrefabSourceCoroutine(PrefabSourceType.InitPrefab);
            if (loadingCompleteCallback != null) loadingCompleteCallback();

        }
        IEnumerator LoadCommonPrefabCoroutine(Action loadingCompleteCallback)
        {
            yield return LoaderPolicy.LoadPrefabSourceCoroutine(PrefabSourceType.CommonPrefab);
            if (loadingCompleteCallback != null) loadingCompleteCallback();
        }
        IEnumerator LoadLobbyPrefabCoroutine(Action loadingCompleteCallback)
        {
            yield return LoaderPolicy.LoadPrefabSourceCoroutine(PrefabSourceType.LobbyPrefab);
            if (loadingCompleteCallback != null) loadingCompleteCallback();
        }
        IEnumerator LoadInMeetingPrefabCoroutine(Action loadingCompleteCallback)
        {
            yield return LoaderPolicy.LoadPrefabSourceCoroutine(PrefabSourceType.InMeetingPrefab);
            if (loadingCompleteCallback != null) loadingCompleteCallback();
        }
        #endregion

        void OnDestroy()
        {
            // Drops the policy together with its lookup without unloading anything. A later
            // LoaderPolicy access would build a fresh, empty policy.
            LoaderPolicy = null;
        }
    }


    public class VRMeetingPrefabLoaderPolicy
    {
        /// <summary>
        /// A key's presence is what isLoaded treats as loaded. The value is whatever the load
        /// returned, stored as object.
        /// </summary>
        Dictionary<PrefabSourceType, object> loadedPrefabAssetPrefabLUT = new Dictionary<PrefabSourceType, object>();
        PrefabObjectInfo[] prefabObjectInfo;

        public VRMeetingPrefabLoaderPolicy(PrefabObjectInfo[] prefabObjectInfo) {
            this.prefabObjectInfo = prefabObjectInfo;
        }

        public object GetPrefabAssets(PrefabSourceType type)
        {

            // A type that was never loaded, or was unloaded, yields null rather than throwing.
            if (isLoaded(type))
            {
                return loadedPrefabAssetPrefabLUT[type];
            }
            else
            {
                return null;
            }
        }
        public bool isLoaded(PrefabSourceType type)
        {
            return loadedPrefabAssetPrefabLUT.ContainsKey(type);
        }

        public void UnloadPrefabSource(PrefabSourceType type)
        {
            // Unloading an unknown type does nothing. For known types the asset is cast to its
            // settings class for Resources.UnloadAsset, and the key is then removed so a later
            // load fetches it again.
            if (loadedPrefabAssetPrefabLUT.ContainsKey(type))
            {
                switch (type)
                {
                    case PrefabSourceType.InitPrefab:
                        Resources.UnloadAsset(loadedPrefabAssetPrefabLUT[type] as InitPrefabSettings);
                        break;
                    case PrefabSourceType.CommonPrefab:
                        Resources.UnloadAsset(loadedPrefabAssetPrefabLUT[type] as CommonPrefabSettings);
                        break;
                    case PrefabSourceType.LobbyPrefab:
                        Resources.UnloadAsset(loadedPrefabAssetPrefabLUT[type] as LobbyPrefabSettings);
                        break;
                    case PrefabSourceType.InMeetingPrefab:
                        Resources.UnloadAsset(loadedPrefabAssetPrefabLUT[type] as InMeetingPrefabSettings);
                        break;
                }
                loadedPrefabAssetPrefabLUT.Remove(type);
            }
        }

        public IEnumerator LoadPrefabSourceCoroutine(PrefabSourceType type)
        {
            // Enumerable.First throws InvalidOperationException when no entry has this type, so
            // every requested type needs an entry. With duplicate entries, the earliest one wins.
            PrefabObjectInfo objInfo = (from s in prefabObjectInfo where s.sourceType == type select s).First();
            if (objInfo != null)
            {
                // Returning early makes repeated load calls cheap, and the caller's callback still
                // fires. The check runs before any yield, so two loads of the same type started
                // together both pass it, and the second Add throws ArgumentException.
                if (loadedPrefabAssetPrefabLUT.ContainsKey(type))
                {
                    yield break;
                }
                if (objInfo.loadingSetting == PrefabComponentLoading.Resource)
                {
                    string path = objInfo.prefabComponentsResourcePath;
                    // The request is yielded so that request.asset is read only after loading
                    // completes. A path that matches nothing gives a null asset, which is still
                    // stored.
                    ResourceRequest request = Resources.LoadAsync(path);
                    yield return request;
                    loadedPrefabAssetPrefabLUT.Add(type, request.asset);
                }
                else if (objInfo.loadingSetting == PrefabComponentLoading.FromAddressableAssets)
                {
                    AssetReference reference = objInfo.prefabComponentAssets;
                    // The Addressables handle is yielded until it is done, and its Result is then
                    // cached like a Resources asset. Any other loadingSetting value loads nothing
                    // and caches nothing.
                    AsyncOperationHandle<object> request = reference.LoadAssetAsync<object>();
                    yield return request;
                    loadedPrefabAssetPrefabLUT.Add(type, request.Result);
                }
            }
        }
    }
}
