/*
 * Sends a request to take a table seat to every other player. The payload holds the local profile
 * id, a new serial number, the seat id and the user claiming it, serialized to bytes under code
 * 1045.
 */
using UnityEngine;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Taking a seat of the shared table, told to the others (they get RemoteOccupySeatEvent).
    /// </summary>
    public partial class VRMeetingMultiplayerManager
    {
        public void SendOccupySeatMessage(int seatId, string requestUserId)
        {
            VRMeetingMultiplayerOccupySeatMessage data = new VRMeetingMultiplayerOccupySeatMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, this.GetSendMessageSerialNum(), seatId, requestUserId);
            Debug.Log("[VRMeetingMultiplayerManager][SendOccupySeatMessage] Sender: " + data.senderPlayerId + ", serialNum: " + data.serialNum + ", seatId: " + seatId + ", requestUserId: " + requestUserId);

            // OTHERS leaves out the local client, so this call changes no local seat state. The
            // empty target string is what every broadcast in this class passes.
            CommonComponent.MessageInfo msgInfo = new CommonComponent.MessageInfo(CommonComponent.NetworkTargets.OTHERS, 1045, CommonComponent.SerializationHelper<VRMeetingMultiplayerOccupySeatMessage>.SerializeToBytes(data), "");
            this.SendMessage(msgInfo);
        }
    }
}
