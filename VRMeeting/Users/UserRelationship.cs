namespace VRMeeting.Users
{
    /// <summary>
    /// Relationship of a user to the local user.
    /// </summary>
    public enum UserRelationship
    {
        Unknown,
        Myself,
        Friend
    }
}
