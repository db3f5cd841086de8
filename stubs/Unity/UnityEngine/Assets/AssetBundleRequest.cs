// Stand-in for UnityEngine.AssetBundleRequest (Unity engine): the async load of an asset from a bundle.
namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; private set; }

        public Object[] allAssets { get { return asset != null ? new[] { asset } : new Object[0]; } }

        internal void Finish(Object loaded)
        {
            asset = loaded;
            Complete();
        }
    }
}
