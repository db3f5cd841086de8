/*
 * Serializable fields so JsonUtility can write it as the request body.
 */
using System;

namespace VRMeeting.Data
{
    /// <summary>
    /// Body of the Agora RTM token request: the user and the room token.
    /// </summary>
    [Serializable]
    public class AgoraRTMRequestAccessTokenInputData
    {
        public string uid;
        public string token;
    }
}
