namespace VRMeeting.Events.Emoji
{
    // The emoji option menu is opened.
    public class CreateEmojiOptionMenuEvent
    {
    }
}
