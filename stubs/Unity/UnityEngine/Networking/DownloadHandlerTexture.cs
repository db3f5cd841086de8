// Stand-in for UnityEngine.Networking.DownloadHandlerTexture (Unity engine): keeps the body and gives it as a
// Texture2D (Texture2D.LoadImage of the bytes).
namespace UnityEngine.Networking
{
    public class DownloadHandlerTexture : DownloadHandlerBuffer
    {
        private readonly bool m_Readable;
        private Texture2D m_Texture;

        public DownloadHandlerTexture() : this(true)
        {
        }

        public DownloadHandlerTexture(bool readable)
        {
            m_Readable = readable;
        }

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && isDone && error == null)
                {
                    var t = new Texture2D(2, 2);
                    if (t.LoadImage(GetData(), !m_Readable)) m_Texture = t;
                }
                return m_Texture;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            var handler = www.downloadHandler as DownloadHandlerTexture;
            return handler != null ? handler.texture : null;
        }
    }
}
