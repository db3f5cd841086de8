/*
 * Carries the typed host code string exactly as given, because the constructor neither trims nor
 * validates it.
 */
namespace VRMeeting.Events.HostControl
{
    /// <summary>
    /// The host code typed in the host code dialog, to be checked against the room's by the host control device.
    /// </summary>
    public class PDSHostControlCheckHostCodeEvent
    {
        public readonly string hostCode;

        public PDSHostControlCheckHostCodeEvent(string inHostCode)
        {
            hostCode = inHostCode;
        }
    }
}
