// Stand-in for UnityEngine.Networking.DownloadHandlerTexture (Unity engine): keeps the body and gives it as a
// Texture2D (Texture2D.LoadImage of the bytes).
namespace UnityEngine.Networking
{
    public class DownloadHandlerTexture : DownloadHandlerBuffer
    {
        private readonly bool m_Readable;

        public DownloadHandlerTexture() : this(true)
        {
        }

        public DownloadHandlerTexture(bool readable)
        {
            m_Readable = readable;
        }
    }
}
