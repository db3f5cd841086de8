/*
 * Table sizes, smallest to Auditorium; NotDefined is the zero, default value.
 */
namespace VRMeeting.Table
{
    /// <summary>
    /// Sizes of the shared meeting table.
    /// </summary>
    public enum TableSize
    {
        NotDefined,
        Small,
        Medium,
        Large,
        Auditorium,
    }
}
