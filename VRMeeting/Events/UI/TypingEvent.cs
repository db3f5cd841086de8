/*
 * Carries no data; the explicit empty constructor matches the implicit one.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// A key of the virtual keyboard was typed.
    /// </summary>
    public class TypingEvent
    {
        public TypingEvent()
        {
        }
    }
}
