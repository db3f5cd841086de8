/*
 * Stores one device family's body data and display name; heights start at -1 to mark them as not
 * yet measured.
 */
using System;

namespace VRMeeting.SavedData
{
    /// <summary>
    /// Body data of a user on one device family: measured heights (-1 until calibrated), unit shown, display name.
    /// </summary>
    [Serializable]
    public class PersonalData
    {
        public float standingHeight = -1f;
        public float sittingHeight = -1f;
        public CalibrationUnit calibrationUnit;
        public string userName = "";
    }
}
