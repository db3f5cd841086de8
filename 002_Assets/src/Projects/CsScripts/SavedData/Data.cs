using System;

namespace VRMeeting.SavedData
{
    /// <summary>
    /// The data kept for one device family: progress, body data and settings.
    /// </summary>
    [Serializable]
    public class Data
    {
        public Progress progress = new Progress();
        public PersonalData personalData = new PersonalData();
        public Setting setting = new Setting();

        /// <summary>
        /// Forgets everything kept for this device family.
        /// </summary>
        public void Reset()
        {
            progress = new Progress();
            personalData = new PersonalData();
            setting = new Setting();
        }
    }
}
