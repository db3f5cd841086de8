/*
 * Lists the reasons for a forced room exit.
 */
namespace CommonComponent.Multiplayer
{
    /// <summary>
    /// Why a player was made to leave the room.
    /// </summary>
    public enum ForceLeaveRoomReason
    {
        None,
        SuspendTimeout,
        RoomOwnerLeft,
        OwnerDisconnectTimeout,
        BeKicked,
        RoomOwnerLeave,
        RoomOwnerForce
    }
}
