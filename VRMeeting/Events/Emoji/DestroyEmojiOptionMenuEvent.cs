namespace VRMeeting.Events.Emoji
{
    // The emoji option menu is closed.
    public class DestroyEmojiOptionMenuEvent
    {
    }
}
