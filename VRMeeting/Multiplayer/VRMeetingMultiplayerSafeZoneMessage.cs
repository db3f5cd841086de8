/*
 * Serializable message carrying whether the safe zone is enabled and its radius as a float. The
 * constructor copies both, so the radius is sent even when enabledSafeZone is false.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: safe zone settings.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerSafeZoneMessage : VRMeetingMultiplayerBaseMessage
    {
        public bool enabledSafeZone;
        public float safeZoneRadius;

        public VRMeetingMultiplayerSafeZoneMessage(string senderPlayerId, int serialNum, bool enabledSafeZone, float safeZoneRadius) : base(senderPlayerId, serialNum)
        {
            this.enabledSafeZone = enabledSafeZone;
            this.safeZoneRadius = safeZoneRadius;
        }
    }
}
