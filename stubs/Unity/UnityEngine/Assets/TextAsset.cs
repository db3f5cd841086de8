// Stand-in for UnityEngine.TextAsset (Unity engine): the bytes of a text/binary file asset.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes ?? new byte[0];
        }

        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }

        public override string ToString() { return text; }
    }
}
