/*
 * Teleport order for the user named by SlaveUserId, with a position and rotation as six separate
 * floats plus RegionName, all stored unchanged. Its fields are capitalised, like those of the
 * other host control messages that carry a SlaveUserId.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: host teleports a user.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerHostControlGroupTeleportUserMessage : VRMeetingMultiplayerBaseMessage
    {
        public string SlaveUserId;
        public float PosX;
        public float PosY;
        public float PosZ;
        public float RotX;
        public float RotY;
        public float RotZ;
        public string RegionName;

        public VRMeetingMultiplayerHostControlGroupTeleportUserMessage(string senderPlayerId, int serialNum, string SlaveUserId, float PosX, float PosY, float PosZ, float RotX, float RotY, float RotZ, string RegionName) : base(senderPlayerId, serialNum)
        {
            this.SlaveUserId = SlaveUserId;
            this.PosX = PosX;
            this.PosY = PosY;
            this.PosZ = PosZ;
            this.RotX = RotX;
            this.RotY = RotY;
            this.RotZ = RotZ;
            this.RegionName = RegionName;
        }
    }
}
