/*
 * Holds a user's whole server record: one Data per device family, keyed by enum name, plus flags
 * shared by every device.
 */
using System;
using System.Collections.Generic;

namespace VRMeeting.SavedData
{
    /// <summary>
    /// Everything kept on the server for one user: one Data per device family, and the flags shared by all devices.
    /// </summary>
    [Serializable]
    public class PersonalSavedData
    {
        public Dictionary<string, Data> data = new Dictionary<string, Data>();
        public bool AgreeLegalInformation;
        public bool SurvivalGuideTutorialPassed;
        public bool SurvivalGuideTutorialForPersonalSpacePassed;
        public bool ClosedUploadFileHint;
        public bool HasLoginedAccount;

        public PersonalSavedData()
        {
            // Seeds one default Data per DataSavedPlatform value under its name, such as "Pc" or
            // "OculusQuest", so every platform key exists before anything is loaded.
            foreach (DataSavedPlatform platform in Enum.GetValues(typeof(DataSavedPlatform)))
            {
                data[platform.ToString()] = new Data();
            }
        }
    }
}
