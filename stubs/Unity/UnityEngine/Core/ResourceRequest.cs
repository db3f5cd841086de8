// Stand-in for UnityEngine.ResourceRequest (Unity engine): the async load of a Resources asset.
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;

        public Object asset => loaded;
    }
}
