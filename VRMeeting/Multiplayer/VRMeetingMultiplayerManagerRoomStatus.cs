/*
 * Builds, sends and unpacks three small peer messages used inside a meeting room. Each sender
 * stamps the local profile id and a fresh serial number from GetSendMessageSerialNum. It then
 * serializes the message to bytes with SerializationHelper and hands it to SendMessage with its
 * message-type id. Each receiver reverses the serialization and republishes the fields on the
 * EventBus, so listeners see events rather than raw bytes.
 */
using CommonComponent;
using VRMeeting.Events.Multiplayer;
using UnityDebug = UnityEngine.Debug;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room status of the VRMeeting multiplayer manager: the answer to a late joiner's current status request, the
    /// acknowledgement of a received message and the alive signal.
    /// </summary>
    public partial class VRMeetingMultiplayerManager
    {
        /// <summary>
        /// Answers one requester only, as SPECIFIC_PLAYER addressed by requesterId, with the opened
        /// file id and page index. The new serial number is logged together with the target.
        /// </summary>
        public void SendCurrentStatusResponseMessage(string requesterId, string currentlyOpenedPptFileId, int currentlyOpenedPptPageIndex)
        {
            VRMeetingMultiplayerCurrentStatusResponseMessage message = new VRMeetingMultiplayerCurrentStatusResponseMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), currentlyOpenedPptFileId, currentlyOpenedPptPageIndex);
            UnityDebug.Log("[VRMeetingMultiplayerManager][SendCurrentStatusResponseMessage] To: " + requesterId + ", serialNum: " + message.serialNum);
            SendMessage(new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, (int)VRMeetingMessageTypes.CURRENT_STATUS_RESPONSE,
                SerializationHelper<VRMeetingMultiplayerCurrentStatusResponseMessage>.SerializeToBytes(message), requesterId));
        }

        /// <summary>
        /// Turns the reply into a VRMeetingMultiplayerCurrentStatusResponseEvent keyed by the
        /// sender's id. It does not check here who asked for it.
        /// </summary>
        private void OnReceiveCurrentStatusResponseMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerCurrentStatusResponseMessage message = SerializationHelper<VRMeetingMultiplayerCurrentStatusResponseMessage>.DeserializeFromBytes(messageInfo.data);
            EventBus.TriggerEvent(new VRMeetingMultiplayerCurrentStatusResponseEvent(message.senderPlayerId, message.currentlyOpenedPptFileId, message.currentlyOpenedPptPageIndex));
        }

        /// <summary>
        /// Echoes the sender id and serial number of the acknowledged message back to that original
        /// sender only. The ACK takes a new serial number of its own as well.
        /// </summary>
        public void SendAckMessage(string originalSenderId, int originalSerialNum)
        {
            VRMeetingMultiplayerAckMessage message = new VRMeetingMultiplayerAckMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), originalSenderId, originalSerialNum);
            SendMessage(new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, (int)VRMeetingMessageTypes.ACK,
                SerializationHelper<VRMeetingMultiplayerAckMessage>.SerializeToBytes(message), originalSenderId));
        }

        /// <summary>
        /// Republishes the acknowledger together with the original sender and serial number it
        /// refers to.
        /// </summary>
        private void OnReceiveAckMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerAckMessage message = SerializationHelper<VRMeetingMultiplayerAckMessage>.DeserializeFromBytes(messageInfo.data);
            EventBus.TriggerEvent(new VRMeetingMultiplayerAckEvent(message.senderPlayerId, message.originalSenderId, message.originalSerialNum));
        }

        /// <summary>
        /// Broadcast to every other player (OTHERS), carrying only the sender id and serial number.
        /// </summary>
        public void SendAliveMessage()
        {
            VRMeetingMultiplayerAliveMessage message = new VRMeetingMultiplayerAliveMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum());
            SendMessage(new MessageInfo(NetworkTargets.OTHERS, (int)VRMeetingMessageTypes.ALIVE,
                SerializationHelper<VRMeetingMultiplayerAliveMessage>.SerializeToBytes(message)));
        }

        /// <summary>
        /// The event passes the serial number on together with the sender id.
        /// </summary>
        private void OnReceiveAliveMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerAliveMessage message = SerializationHelper<VRMeetingMultiplayerAliveMessage>.DeserializeFromBytes(messageInfo.data);
            EventBus.TriggerEvent(new VRMeetingMultiplayerAliveEvent(message.senderPlayerId, message.serialNum));
        }
    }
}
