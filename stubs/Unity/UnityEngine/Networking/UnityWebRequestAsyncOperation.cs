// Stand-in for UnityEngine.Networking.UnityWebRequestAsyncOperation (Unity engine): the running send of a
// UnityWebRequest. isDone turns true when the response has arrived (from any thread).
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; internal set; }

        public override bool isDone { get { return webRequest.isDone; } }

        public override float progress { get { return webRequest.isDone ? 1f : webRequest.downloadProgress; } }

        internal void Finished()
        {
            UnityHost.Post(Complete);
        }
    }
}
