// Stand-in for UnityEngine.Networking.DownloadHandlerTexture (Unity engine): keeps the body.
namespace UnityEngine.Networking
{
    public class DownloadHandlerTexture : DownloadHandlerBuffer
    {
        public DownloadHandlerTexture() : this(true)
        {
        }

        public DownloadHandlerTexture(bool readable)
        {
        }
    }
}
