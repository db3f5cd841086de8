/*
 * Declares three lock states, whose numeric values follow declaration order from 0 to 2.
 */
namespace VRMeeting.UI
{
    /// <summary>
    /// The state of a host control lock button: not locked, locked, or (lock-all buttons) locked for some users.
    /// </summary>
    public enum BtnState
    {
        Normal,
        Locked,
        PartialLock,
    }
}
