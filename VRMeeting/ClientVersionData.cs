/*
 * Serializable request body whose single field is the client's version string.
 */
using System;

namespace VRMeeting
{
    /// <summary>
    /// Request body that carries the client version; WebRequestManager fills in the version before sending.
    /// </summary>
    [Serializable]
    public class ClientVersionData
    {
        public string version;
    }
}
