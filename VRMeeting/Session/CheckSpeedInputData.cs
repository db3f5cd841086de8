/*
 * Two string fields and no logic; callers fill areaKey and version before sending.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// Body of health/checkspeed sent to one area's server.
    /// </summary>
    [Serializable]
    public class CheckSpeedInputData
    {
        public string areaKey;
        public string version;
    }
}
