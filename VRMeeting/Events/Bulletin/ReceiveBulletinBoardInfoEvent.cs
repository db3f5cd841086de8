/*
 * Event carrying a success flag and the message's title and content as three public, writable
 * fields set by the constructor.
 */
namespace VRMeeting.Events.Bulletin
{
    /// <summary>
    /// The bulletin board message came from the server (success), with its title and content.
    /// </summary>
    public class ReceiveBulletinBoardInfoEvent
    {
        public bool isSuccess;
        public string title;
        public string content;

        public ReceiveBulletinBoardInfoEvent(bool isSuccess, string title, string content)
        {
            this.isSuccess = isSuccess;
            this.title = title;
            this.content = content;
        }
    }
}
