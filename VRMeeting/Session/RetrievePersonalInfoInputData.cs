/*
 * A single string field that names the account; no other input is sent.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// Body of personalinfo/getpersonaldata: whose saved data to return.
    /// </summary>
    [Serializable]
    public class RetrievePersonalInfoInputData
    {
        public string viveportId;
    }
}
