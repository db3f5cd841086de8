/*
 * Holds one device family's saved state in three parts; Reset swaps each part for a fresh default
 * instance rather than clearing fields.
 */
using System;

namespace VRMeeting.SavedData
{
    /// <summary>
    /// A user's saved data on one device family: progress through the first-time steps, settings, body data.
    /// </summary>
    [Serializable]
    public class Data
    {
        public Progress progress = new Progress();
        public Setting setting = new Setting();
        public PersonalData personalData = new PersonalData();

        public void Reset()
        {
            progress = new Progress();
            setting = new Setting();
            personalData = new PersonalData();
        }
    }
}
