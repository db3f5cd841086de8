/*
 * None, value 0, marks no call; the call manager refuses to launch it.
 */
namespace VRMeeting.ConferenceCall
{
    /// <summary>
    /// The conference call app launched on the user's PC for a conference call window.
    /// </summary>
    public enum ConferenceType
    {
        None,
        Teams,
        Zoom,
    }
}
