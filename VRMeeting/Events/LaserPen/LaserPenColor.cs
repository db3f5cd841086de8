/*
 * Orange is the first member, so it has the value 0 and is the default of an unset LaserPenColor.
 */
namespace VRMeeting.Events.LaserPen
{
    // Colours of a laser pen cursor.
    public enum LaserPenColor
    {
        Orange,
    }
}
