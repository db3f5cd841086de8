using System;

namespace VRMeeting.SavedData
{
    /// <summary>
    /// The user's name and measured heights.
    /// </summary>
    [Serializable]
    public class PersonalData
    {
        public string userName;
        public float standingHeight;
        public float sittingHeight;
    }
}
