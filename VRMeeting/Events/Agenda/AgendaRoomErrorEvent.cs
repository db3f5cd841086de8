/*
 * Event carrying one read-only text, set once in the constructor, for listeners that report a
 * failed agenda load.
 */
namespace VRMeeting.Events.Agenda
{
    /// <summary>
    /// The meeting list could not be loaded; the message says why.
    /// </summary>
    public class AgendaRoomErrorEvent
    {
        public readonly string message;

        public AgendaRoomErrorEvent(string message)
        {
            this.message = message;
        }
    }
}
