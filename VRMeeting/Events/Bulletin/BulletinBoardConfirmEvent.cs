namespace VRMeeting.Events.Bulletin
{
    /// <summary>
    /// The user confirmed the bulletin board message and its dialog has closed.
    /// </summary>
    public class BulletinBoardConfirmEvent
    {
    }
}
