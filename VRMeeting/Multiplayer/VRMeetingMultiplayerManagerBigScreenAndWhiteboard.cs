/*
 * Sends and receives the multiplayer messages for casting a big screen by index, uncasting it,
 * assigning whiteboard line ids, and clearing a whiteboard canvas. Each Send method puts the local
 * user's profile id and a fresh number from GetSendMessageSerialNum into a message object. It then
 * serializes the object with SerializationHelper and passes it to SendMessage with a target and a
 * VRMeetingMultiplayerMessageType code. Each OnReceive method reverses this: it deserializes
 * MessageInfo.data into the same message class and raises an EventBus event, so other components
 * react to events and never touch the network layer.
 */
using CommonComponent;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.Whiteboard;
using UnityDebug = UnityEngine.Debug;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Big screen casting and whiteboard line ids of the VRMeeting multiplayer manager.
    /// </summary>
    public partial class VRMeetingMultiplayerManager
    {
        /// <summary>
        /// Targets ALL, while the whiteboard send below targets OTHERS. The log reads serialNum
        /// back from the built message, so it shows the exact number that went out.
        /// isOccupiedByRoomCreator is passed through unchanged for receivers.
        /// </summary>
        public void SendCastPDSScreenWithScreenIndexMessage(int screenIndex, bool isOccupiedByRoomCreator)
        {
            VRMeetingMultiplayerCastPDSScreenWithScreenIndexMessage message = new VRMeetingMultiplayerCastPDSScreenWithScreenIndexMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), screenIndex, isOccupiedByRoomCreator);
            UnityDebug.Log("[VRMeetingMultiplayerManager][SendCastPDSScreenWithScreenIndexMessage] serialNum: " + message.serialNum + ", screenIndex: " + screenIndex);
            // The enum value cast to int travels with the bytes and must stay paired with the
            // VRMeetingMultiplayerCastPDSScreenWithScreenIndexMessage class the receiver
            // deserializes with.
            SendMessage(new MessageInfo(NetworkTargets.ALL, (int)VRMeetingMultiplayerMessageType.VRMMT_CAST_PDS_SCREEN_WITH_SCREEN_INDEX,
                SerializationHelper<VRMeetingMultiplayerCastPDSScreenWithScreenIndexMessage>.SerializeToBytes(message)));
        }

        /// <summary>
        /// The sender id comes from the message body, not from the network layer, so listeners see
        /// whatever profile id the sending client put in.
        /// </summary>
        private void OnReceiveCastPDSScreenWithScreenIndexMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerCastPDSScreenWithScreenIndexMessage message = SerializationHelper<VRMeetingMultiplayerCastPDSScreenWithScreenIndexMessage>.DeserializeFromBytes(messageInfo.data);
            EventBus.TriggerEvent(new VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent(message.senderPlayerId, message.screenIndex, message.isOccupiedByRoomCreator));
        }

        /// <summary>
        /// Counterpart of the cast send. It carries only the screen index, with no room-creator
        /// flag, and also targets ALL.
        /// </summary>
        public void SendUnCastPDSScreenWithScreenIndexMessage(int screenIndex)
        {
            VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexMessage message = new VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), screenIndex);
            UnityDebug.Log("[VRMeetingMultiplayerManager][SendUnCastPDSScreenWithScreenIndexMessage] serialNum: " + message.serialNum + ", screenIndex: " + screenIndex);
            SendMessage(new MessageInfo(NetworkTargets.ALL, (int)VRMeetingMultiplayerMessageType.VRMMT_UNCAST_PDS_SCREEN_WITH_SCREEN_INDEX,
                SerializationHelper<VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexMessage>.SerializeToBytes(message)));
        }

        /// <summary>
        /// Raises the uncast event with the sender id and screen index. Handlers get no occupancy
        /// information from this message.
        /// </summary>
        private void OnReceiveUnCastPDSScreenWithScreenIndexMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexMessage message = SerializationHelper<VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexMessage>.DeserializeFromBytes(messageInfo.data);
            EventBus.TriggerEvent(new VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexEvent(message.senderPlayerId, message.screenIndex));
        }

        /// <summary>
        /// The message constructor takes lineIds before assignedIds, the reverse of this method's
        /// parameter order. Both arrays go out as given, so any index pairing between them is up to
        /// the caller and the event handlers. Unlike the other sends, nothing is logged.
        /// </summary>
        public void SendWhiteboardAssignLineIdMessage(long[] assignedIds, string[] lineIds)
        {
            VRMeetingMultiplayerWhiteboardAssignLineIdMessage message = new VRMeetingMultiplayerWhiteboardAssignLineIdMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), lineIds, assignedIds);
            SendMessage(new MessageInfo(NetworkTargets.OTHERS, (int)VRMeetingMultiplayerMessageType.VRMMT_WHITEBOARD_ASSIGN_LINE_ID,
                SerializationHelper<VRMeetingMultiplayerWhiteboardAssignLineIdMessage>.SerializeToBytes(message)));
        }

        /// <summary>
        /// Hands the two arrays to WhiteboardAssignLineIdEvent in assignedIds, lineIds order, which
        /// matches this file's send parameters rather than the message constructor.
        /// </summary>
        private void OnReceiveWhiteboardAssignLineIdMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerWhiteboardAssignLineIdMessage message = SerializationHelper<VRMeetingMultiplayerWhiteboardAssignLineIdMessage>.DeserializeFromBytes(messageInfo.data);
            EventBus.TriggerEvent(new WhiteboardAssignLineIdEvent(message.assignedIds, message.lineIds));
        }

        /// <summary>
        /// Forwards the board id and the isStart and isSucc flags. Unlike the other handlers, the
        /// event it raises carries no sender id.
        /// </summary>
        private void OnReceiveWhiteboardClearCanvasMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerWhiteboardClearCanvasMessage message = SerializationHelper<VRMeetingMultiplayerWhiteboardClearCanvasMessage>.DeserializeFromBytes(messageInfo.data);
            EventBus.TriggerEvent(new WhiteboardClearCanvasEvent(message.boardId, message.isStart, message.isSucc));
        }
    }
}
