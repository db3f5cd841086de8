// Stand-in for UnityEngine.AssetBundleRequest (Unity engine): the async load of an asset from a bundle.
namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; private set; }

        internal void Finish(Object loaded)
        {
            asset = loaded;
            Complete();
        }
    }
}
