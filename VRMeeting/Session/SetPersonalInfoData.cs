/*
 * data carries the whole saved record as one string, and version is sent beside it unchecked.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// Body of personalinfo/setpersonaldata: the user's saved data as JSON text.
    /// </summary>
    [Serializable]
    public class SetPersonalInfoData
    {
        public string viveportId;
        public string data;
        public string version;
    }
}
