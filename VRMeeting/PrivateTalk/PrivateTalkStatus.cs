/*
 * Lists the menu states a private talk passes through, from invitation to disconnection.
 */
namespace VRMeeting.PrivateTalk
{
    /// <summary>
    /// Status of a private talk between two users.
    /// </summary>
    public enum PrivateTalkStatus
    {
        WaitingForResponse,
        ReceivedInvite,
        RejectedPrivateTalk,
        StartPrivateTalk,
        HoldPrivateTalk,
        ChannelDisconnected
    }
}
