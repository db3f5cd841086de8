/*
 * Serializable single-field request body holding only the room token.
 */
using System;

namespace VRMeeting.Data
{
    /// <summary>
    /// Body of the Agora app id request: the token of the room joined.
    /// </summary>
    [Serializable]
    public class AgoraRequestAppIdInputData
    {
        public string token;
    }
}
