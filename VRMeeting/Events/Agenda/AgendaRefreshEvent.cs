namespace VRMeeting.Events.Agenda
{
    /// <summary>
    /// The meeting list (agenda) is to be loaded again from the web service.
    /// </summary>
    public class AgendaRefreshEvent
    {
    }
}
