/*
 * Unkown comes first, so it is the default value of an unset field.
 */
namespace CommonComponent
{
    /// <summary>
    /// Paid plan of a user's account (synced to the other players of the room).
    /// </summary>
    public enum ESyncPaidType
    {
        Unkown,
        None,
        Free,
        Personal,
        Enterprise,
        XR_Suite
    }
}
