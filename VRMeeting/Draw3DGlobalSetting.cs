/*
 * Shares one read-only UTC epoch; UTC times subtracted from it give offsets free of local
 * time-zone shifts.
 */
namespace VRMeeting
{
    /// <summary>
    /// Settings shared by the 3D drawing: the Unix epoch its UTC times of lines count from.
    /// </summary>
    public static class Draw3DGlobalSetting
    {
        public static readonly System.DateTime unixTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
    }
}
