// Stand-in for UnityEngine.Networking.UploadHandlerRaw (Unity engine): a request body from a byte array.
namespace UnityEngine.Networking
{
    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            m_Data = data != null ? (byte[])data.Clone() : null;
        }
    }
}
