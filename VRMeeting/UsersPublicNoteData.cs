using System;

namespace VRMeeting
{
    /// <summary>
    /// The room's public (team) note, kept in the session and sent to players who join.
    /// </summary>
    [Serializable]
    public class UsersPublicNoteData
    {
    }
}
