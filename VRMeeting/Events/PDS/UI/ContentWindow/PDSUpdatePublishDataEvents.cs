/*
 * Start and end messages for a publish data update, each holding an int goId so that an end can be
 * paired with its start.
 */
namespace VRMeeting.Events.PDS.UI.ContentWindow
{
    public class PDSUpdatePublishDataEndEvent
    {
        public readonly int goId;

        public PDSUpdatePublishDataEndEvent(int inGoId)
        {
            goId = inGoId;
        }
    }

    public class PDSUpdatePublishDataStartEvent
    {
        public readonly int goId;

        public PDSUpdatePublishDataStartEvent(int inGoId)
        {
            goId = inGoId;
        }
    }
}
