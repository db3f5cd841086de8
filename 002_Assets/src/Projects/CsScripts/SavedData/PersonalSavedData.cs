using System;
using System.Collections.Generic;

namespace VRMeeting.SavedData
{
    /// <summary>
    /// Everything kept for the user on the server: the data of each device family and what holds for all devices.
    /// </summary>
    [Serializable]
    public class PersonalSavedData
    {
        public Dictionary<string, Data> data = new Dictionary<string, Data>();

        public bool HasLoginedAccount { get; set; }
        public bool AgreeLegalInformation { get; set; }
        public bool ClosedUploadFileHint { get; set; }
        public bool SurvivalGuideTutorialPassed { get; set; }
        public bool SurvivalGuideTutorialForPersonalSpacePassed { get; set; }

        public PersonalSavedData()
        {
            foreach (DataSavedPlatform platform in Enum.GetValues(typeof(DataSavedPlatform)))
            {
                data[platform.ToString()] = new Data();
            }
        }
    }
}
