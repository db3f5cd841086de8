/*
 * Carries one request's settings into SimpleRestAPIUtil, which reads them at send time.
 */
using System.Collections.Generic;

namespace CommonComponent
{
    /// <summary>
    /// Input of SimpleRestAPIUtil: address (m_szUrl + m_szApi), headers, JSON payload or form fields, and how deep the
    /// answer is parsed. An answer that is a JSON array is handed back under ExListKey.
    /// </summary>
    public class RestAPIData
    {
        public const string ExListKey = "ExList";

        /// <summary>
        /// Joined to m_szApi by plain concatenation, so any slash between them must be in one of
        /// the two strings.
        /// </summary>
        public string m_szUrl = "";
        public string m_szApi = "";
        public Dictionary<string, string> m_HeaderKeyVal;
        public Dictionary<string, string> m_ContentKeyVal;
        public JSONObject m_joPayload;
        public int m_nParseLevel = -1;
    }
}
