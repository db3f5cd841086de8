// Stand-in for UnityEngine.WWWForm (Unity engine): form fields for a POST. As in Unity, a form of text fields only
// is sent URL-encoded (application/x-www-form-urlencoded); once binary data is added it is multipart/form-data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<string> m_Names = new List<string>();
        private readonly List<byte[]> m_Data = new List<byte[]>();
        private readonly List<string> m_FileNames = new List<string>();
        private readonly List<string> m_Types = new List<string>();
        private readonly string m_Boundary;
        private bool m_ContainsFiles;

        public WWWForm()
        {
            m_Boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 20);
        }

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }

        public void AddField(string fieldName, string value, Encoding e)
        {
            m_Names.Add(fieldName);
            m_FileNames.Add(null);
            m_Data.Add(e.GetBytes(value ?? ""));
            m_Types.Add("text/plain; charset=\"" + e.WebName + "\"");
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_ContainsFiles = true;
            bool isPng = contents != null && contents.Length > 8 && contents[0] == 0x89 && contents[1] == 0x50 && contents[2] == 0x4e && contents[3] == 0x47;
            if (fileName == null) fileName = fieldName + (isPng ? ".png" : ".dat");
            if (mimeType == null) mimeType = isPng ? "image/png" : "application/octet-stream";
            m_Names.Add(fieldName);
            m_FileNames.Add(fileName);
            m_Data.Add(contents ?? new byte[0]);
            m_Types.Add(mimeType);
        }

        public Dictionary<string, string> headers
        {
            get
            {
                var h = new Dictionary<string, string>();
                h["Content-Type"] = m_ContainsFiles ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                if (!m_ContainsFiles)
                {
                    for (int i = 0; i < m_Names.Count; i++)
                    {
                        if (i > 0) Write(ms, "&");
                        // Each stored value is decoded as UTF-8 before escaping, whatever Encoding
                        // AddField used; Unity's form URL-encodes the stored bytes themselves.
                        Write(ms, UnityWebRequest.EscapeURL(m_Names[i]) + "=" + UnityWebRequest.EscapeURL(Encoding.UTF8.GetString(m_Data[i])));
                    }
                    return ms.ToArray();
                }
                for (int i = 0; i < m_Names.Count; i++)
                {
                    Write(ms, "--" + m_Boundary + "\r\n");
                    string disposition = "Content-Disposition: form-data; name=\"" + m_Names[i] + "\"";
                    if (m_FileNames[i] != null) disposition += "; filename=\"" + m_FileNames[i] + "\"";
                    Write(ms, disposition + "\r\n");
                    Write(ms, "Content-Type: " + m_Types[i] + "\r\n\r\n");
                    ms.Write(m_Data[i], 0, m_Data[i].Length);
                    Write(ms, "\r\n");
                }
                Write(ms, "--" + m_Boundary + "--\r\n");
                return ms.ToArray();
            }
        }

        private static void Write(Stream s, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }
}
