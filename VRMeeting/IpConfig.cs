/*
 * A plain data holder with no defaults or validation, so callers must handle a missing array or
 * empty server strings.
 */
using System;

namespace VRMeeting
{
    /// <summary>
    /// Contents of IpConfig.txt in the persistent data folder: the web server URLs in LoginServerLocation order and
    /// the avatar data and cloud storage status servers.
    /// </summary>
    [Serializable]
    public class IpConfig
    {
        public string[] WebServers;
        public string AvatarDataServer;
        public string CloudStorageStatusServer;
    }
}
