/*
 * Carries one flag: true when the checked code matched and false when it did not.
 */
namespace VRMeeting.Events.HostControl
{
    /// <summary>
    /// The web service's answer to a host code check: whether the code is the room's host code.
    /// </summary>
    public class PDSHostControlCheckHostCodeResultEvent
    {
        public readonly bool isValid;

        public PDSHostControlCheckHostCodeResultEvent(bool inIsValid)
        {
            isValid = inIsValid;
        }
    }
}
