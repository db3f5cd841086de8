/*
 * Serializable request body; uid is a uint here, while the RTM request sends its uid as a string.
 */
using System;

namespace VRMeeting.Data
{
    /// <summary>
    /// Body of the Agora RTC token request: the channel, the stream uid and the room token.
    /// </summary>
    [Serializable]
    public class AgoraRequestAccessTokenInputData
    {
        public string channelName;
        public uint uid;
        public string token;
    }
}
