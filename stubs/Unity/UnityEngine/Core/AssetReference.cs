// Stand-in for UnityEngine.AddressableAssets.AssetReference (Unity Addressables package): a reference to an asset by
// key; here the key is a Resources path, loaded through the Resources stand-in on the next frame.
using System;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    [Serializable]
    public class AssetReference
    {
        [SerializeField] private string m_AssetGUID = "";

        public AssetReference() { }

        public AsyncOperationHandle<TObject> LoadAssetAsync<TObject>()
        {
            ResourceRequest request = Resources.LoadAsync(m_AssetGUID, typeof(Object));
            return new AsyncOperationHandle<TObject>(request, () => request.asset is TObject t ? t : default);
        }
    }
}
