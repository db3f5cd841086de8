namespace VRMeeting.Emoji
{
    /// <summary>
    /// Kind of emoji a hand spawns (synced to the other players by the emoji status message).
    /// </summary>
    public enum EmojiType
    {
    }
}
