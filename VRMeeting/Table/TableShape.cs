/*
 * Table shapes a request may name; NotDefined is the zero, default value.
 */
namespace VRMeeting.Table
{
    /// <summary>
    /// Shapes of the shared meeting table.
    /// </summary>
    public enum TableShape
    {
        NotDefined,
        Universal,
    }
}
