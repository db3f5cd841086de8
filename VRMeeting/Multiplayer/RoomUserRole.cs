/*
 * Guest is zero and the default, and RoomOwner shares Owner's value.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Role of the local user in a room that has an owner.
    /// </summary>
    public enum RoomUserRole
    {
        Guest,
        Owner,
        RoomOwner = Owner
    }
}
