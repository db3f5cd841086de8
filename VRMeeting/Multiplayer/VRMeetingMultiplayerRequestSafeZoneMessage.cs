/*
 * Serializable request with no fields of its own; it carries only the sender id and serial number
 * held by the base message.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: ask for the safe zone settings.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerRequestSafeZoneMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerRequestSafeZoneMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
