// Stand-in for UnityEngine.AssetBundleCreateRequest (Unity engine): the async load of an asset bundle.
namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; private set; }

        internal void Finish(AssetBundle bundle)
        {
            assetBundle = bundle;
            Complete();
        }
    }
}
