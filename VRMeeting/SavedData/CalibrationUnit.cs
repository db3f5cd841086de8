/*
 * Lists the two unit systems a height calibration can be shown in.
 */
namespace VRMeeting.SavedData
{
    /// <summary>
    /// Unit the height calibration shows.
    /// </summary>
    public enum CalibrationUnit
    {
        Metric,
        Imperial,
    }
}
