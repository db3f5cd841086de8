/*
 * Serializable answer whose only field is the app id.
 */
using System;

namespace VRMeeting.Data
{
    /// <summary>
    /// Answer of the Agora app id request.
    /// </summary>
    [Serializable]
    public class AppIdData
    {
        public string appId;
    }
}
