/*
 * Carries host-control commands between meeting clients. Each public Send method stamps a payload
 * with the local user's profile id and a value from GetSendMessageSerialNum, serializes it with
 * SerializationHelper, wraps it in a MessageInfo with a target kind, an integer code and an
 * optional player id, and passes it to SendMessage. Each private OnReceive handler does the
 * reverse for one payload type: it deserializes inMsgInfo.data, logs the sender and serial number,
 * and raises a matching EventBus event. The handlers change no state themselves, so the effect of
 * a command comes from whoever listens to the event. The first section addresses single players;
 * the second mostly addresses the whole room.
 */
using UnityEngine;

namespace VRMeeting.Multiplayer
{
    #region SingleUser

    public partial class VRMeetingMultiplayerManager : CommonComponent.Multiplayer.MultiplayerManager
    {
        /// <summary>
        /// Turns a received lock-share payload into a
        /// VRMeetingMultiplayerHostControlBeRequestLockShareEvent with the sender, SlaveUserId and
        /// Lock. The handler does not compare SlaveUserId with the local user, so any check of who
        /// the request was meant for is left to the event's listeners.
        /// </summary>
        void OnReceiveHostControlLockShareSingleUserMessage(CommonComponent.MessageInfo inMsgInfo)
        {
            // The generic type argument must be the same message class the sender passed to
            // SerializeToBytes. Otherwise the fields read back from the bytes will not line up
            // with what was sent.
            VRMeetingMultiplayerHostControlLockShareUserMessage receiveMsg = CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlLockShareUserMessage>.DeserializeFromBytes(inMsgInfo.data);
            // senderPlayerId and serialNum come from inside the payload, not from inMsgInfo, so
            // the log shows whatever the sending client stamped into the message.
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveHostControlLockShareSingleUserMessage] Sender: " + receiveMsg.senderPlayerId
                + ", serialNum: " + receiveMsg.serialNum.ToString());

            // Fields are forwarded unchanged. Nothing is stored here, so a repeated message with
            // the same serial number raises the event again.
            CommonComponent.EventBus.TriggerEvent(new Events.Multiplayer.HostControl.VRMeetingMultiplayerHostControlBeRequestLockShareEvent(receiveMsg.senderPlayerId, receiveMsg.SlaveUserId, receiveMsg.Lock));
        }

        /// <summary>
        /// Asks one player, named by inSlavePlayerId, to be locked to their seat when inLock is
        /// true or released when it is false. The sender id is read through
        /// VRMeetingDataManager.instance.UsersData.Me.Profile.Id, so a null anywhere in that chain
        /// throws a NullReferenceException before anything is sent. The same holds for every Send
        /// method in this class.
        /// </summary>
        public void SendHostControlLockToSeatSingleUserMessage(string inSlavePlayerId, bool inLock)
        {
            // The constructor order is sender id, serial number, target player and lock flag. The
            // receiver reads these back as senderPlayerId, serialNum, SlaveUserId and Lock.
            VRMeetingMultiplayerHostControlLockToSeatUserMessage msg = new VRMeetingMultiplayerHostControlLockToSeatUserMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum(),
                inSlavePlayerId,
                inLock);

            // The sender id is read again for the log instead of being taken from msg. Both reads
            // are of the same data-manager value during one call.
            Debug.Log("[VRMeetingMultiplayerManager][SendHostControlLockToSeatSingleUserMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
               + ", serialNum: " + msg.serialNum.ToString() + ", lock : " + inLock.ToString());

            // The target player id is carried twice: inside the payload as SlaveUserId and as the
            // last MessageInfo argument. The target kind is OTHERS and 1080 is the integer code
            // passed with the bytes.
            CommonComponent.MessageInfo messageInfo = new CommonComponent.MessageInfo(CommonComponent.NetworkTargets.OTHERS, 1080,
                CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlLockToSeatUserMessage>.SerializeToBytes(msg), inSlavePlayerId);

            SendMessage(messageInfo);
        }

        /// <summary>
        /// Receiving side of the lock-to-seat request. It passes sender, SlaveUserId and Lock
        /// unchanged to VRMeetingMultiplayerHostControlBeRequestLockToSeatEvent.
        /// </summary>
        void OnReceiveHostControlLockToSeatSingleUserMessage(CommonComponent.MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerHostControlLockToSeatUserMessage receiveMsg = CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlLockToSeatUserMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveHostControlLockToSeatSingleUserMessage] Sender: " + receiveMsg.senderPlayerId
                + ", serialNum: " + receiveMsg.serialNum.ToString());

            CommonComponent.EventBus.TriggerEvent(new Events.Multiplayer.HostControl.VRMeetingMultiplayerHostControlBeRequestLockToSeatEvent(receiveMsg.senderPlayerId, receiveMsg.SlaveUserId, receiveMsg.Lock));
        }

        /// <summary>
        /// Asks one player to be locked to a given table and seat. inTableIndex and inSeatIndex are
        /// copied into the payload without range checks. For example, table 2 and seat 5 travel as
        /// the ints 2 and 5, and any index that does not exist has to be rejected by the listeners
        /// on the receiving side.
        /// </summary>
        public void SendHostControlLockToSpecificSeatSingleUserMessage(string inSlavePlayerId, int inTableIndex, int inSeatIndex)
        {
            // Argument order is sender id, serial number, target player, table index, then seat
            // index. Swapping the two ints would still compile but would address a different seat.
            VRMeetingMultiplayerHostControlLockToSpecificSeatUserMessage msg = new VRMeetingMultiplayerHostControlLockToSpecificSeatUserMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum(),
                inSlavePlayerId,
                inTableIndex,
                inSeatIndex);

            Debug.LogError("[VRMeetingMultiplayerManager][SendHostControlLockToSpecificSeatSingleUserMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
               + ", serialNum: " + msg.serialNum.ToString() + ", table : " + inTableIndex.ToString() + ", seat : " + inSeatIndex.ToString());

            // SPECIFIC_PLAYER with inSlavePlayerId as the last argument selects a single
            // recipient. 1090 is the integer code passed with the bytes.
            CommonComponent.MessageInfo messageInfo = new CommonComponent.MessageInfo(CommonComponent.NetworkTargets.SPECIFIC_PLAYER, 1090,
                CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlLockToSpecificSeatUserMessage>.SerializeToBytes(msg), inSlavePlayerId);

            SendMessage(messageInfo);
        }

        /// <summary>
        /// TableIndex and SeatIndex reach the event exactly as they were received, so any bounds
        /// handling happens in the event's listeners.
        /// </summary>
        void OnReceiveHostControlLockToSpecificSeatSingleUserMessage(CommonComponent.MessageInfo inMsgInfo)
        {
            // Deserializes with the same message class the sender used, so the two indices come
            // back in their original fields.
            VRMeetingMultiplayerHostControlLockToSpecificSeatUserMessage receiveMsg = CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlLockToSpecificSeatUserMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveHostControlLockToSpecificSeatSingleUserMessage] Sender: " + receiveMsg.senderPlayerId
                + ", serialNum: " + receiveMsg.serialNum.ToString());

            CommonComponent.EventBus.TriggerEvent(new Events.Multiplayer.HostControl.VRMeetingMultiplayerHostControlBeRequestLockToSpecificSeatEvent(receiveMsg.senderPlayerId, receiveMsg.SlaveUserId, receiveMsg.TableIndex, receiveMsg.SeatIndex));
        }

        /// <summary>
        /// Teleports one player. The position and rotation vectors are split into six floats
        /// because the payload holds scalar fields, and inRegionName is sent alongside them. For
        /// example, inWorldPos (1, 0, -3) and inWorldRot (0, 90, 0) become PosX 1, PosY 0, PosZ -3,
        /// RotX 0, RotY 90, RotZ 0.
        /// </summary>
        public void SendHostControlGroupTeleportSingleUserMessage(string inSlavePlayerId, Vector3 inWorldPos, Vector3 inWorldRot, string inRegionName)
        {
            // The float arguments must stay in X, Y, Z order for position and then for rotation.
            // The payload's fields are filled by position, so a misordered argument moves the
            // player to a wrong place without any error.
            VRMeetingMultiplayerHostControlGroupTeleportUserMessage msg = new VRMeetingMultiplayerHostControlGroupTeleportUserMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum(),
                inSlavePlayerId,
                inWorldPos.x,
                inWorldPos.y,
                inWorldPos.z,
                inWorldRot.x,
                inWorldRot.y,
                inWorldRot.z,
                inRegionName);

            Debug.Log("[VRMeetingMultiplayerManager][SendHostControlGroupTeleportSingleUserMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
               + ", serialNum: " + msg.serialNum.ToString() + ", pos : " + inWorldPos.ToString() + ", rot : " + inWorldRot.ToString() + ", region name : " + inRegionName);

            // Addressed to inSlavePlayerId alone through SPECIFIC_PLAYER, with integer code 1081.
            CommonComponent.MessageInfo messageInfo = new CommonComponent.MessageInfo(CommonComponent.NetworkTargets.SPECIFIC_PLAYER, 1081,
                CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlGroupTeleportUserMessage>.SerializeToBytes(msg), inSlavePlayerId);

            SendMessage(messageInfo);
        }

        /// <summary>
        /// The six floats are not rebuilt into Vector3 values here. They go to the event one by
        /// one, together with RegionName.
        /// </summary>
        void OnReceiveHostControlGroupTeleportSingleUserMessage(CommonComponent.MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerHostControlGroupTeleportUserMessage receiveMsg = CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlGroupTeleportUserMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveHostControlGroupTeleportSingleUserMessage] Sender: " + receiveMsg.senderPlayerId
                + ", serialNum: " + receiveMsg.serialNum.ToString());

            // The argument order must match the event constructor's parameters. Passing RotX where
            // PosX belongs would compile but place the player wrongly.
            CommonComponent.EventBus.TriggerEvent(new Events.Multiplayer.HostControl.VRMeetingMultiplayerHostControlBeRequestGroupTeleportEvent(receiveMsg.senderPlayerId, receiveMsg.SlaveUserId, receiveMsg.PosX, receiveMsg.PosY, receiveMsg.PosZ,
                receiveMsg.RotX, receiveMsg.RotY, receiveMsg.RotZ, receiveMsg.RegionName));
        }
    }
    #endregion

    #region MultiUser
    public partial class VRMeetingMultiplayerManager : CommonComponent.Multiplayer.MultiplayerManager
    {
        /// <summary>
        /// Locks or unlocks the laser feature for the rest of the room. The payload holds only the
        /// sender, the serial number and the flag, and names no target player.
        /// </summary>
        public void SendHostControlLockLaserRoomMessage(bool inLock)
        {
            VRMeetingMultiplayerHostControlLockLaserRoomMessage msg = new VRMeetingMultiplayerHostControlLockLaserRoomMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum(),
                inLock);

            Debug.Log("[VRMeetingMultiplayerManager][SendHostControlLockLaserRoomMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
               + ", serialNum: " + msg.serialNum.ToString() + ", lock : " + inLock.ToString());

            // OTHERS with an empty player id broadcasts to every other client, with integer code
            // 1061. The sender gets no copy of the message this way.
            CommonComponent.MessageInfo messageInfo = new CommonComponent.MessageInfo(CommonComponent.NetworkTargets.OTHERS, 1061,
                CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlLockLaserRoomMessage>.SerializeToBytes(msg), "");

            SendMessage(messageInfo);
        }

        /// <summary>
        /// There is no target user in this payload, so every client that receives it raises the
        /// same VRMeetingMultiplayerHostControlBeRequestLockLaserEvent with the sender and Lock.
        /// </summary>
        void OnReceiveHostControlLockLaserRoomMessage(CommonComponent.MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerHostControlLockLaserRoomMessage receiveMsg = CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlLockLaserRoomMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveHostControlLockLaserRoomMessage] Sender: " + receiveMsg.senderPlayerId
                + ", serialNum: " + receiveMsg.serialNum.ToString());

            CommonComponent.EventBus.TriggerEvent(new Events.Multiplayer.HostControl.VRMeetingMultiplayerHostControlBeRequestLockLaserEvent(receiveMsg.senderPlayerId, receiveMsg.Lock));
        }

        /// <summary>
        /// Same shape as the laser lock but for team notes, with integer code 1062. The send and
        /// receive sides must use the same message class for the bytes to deserialize.
        /// </summary>
        public void SendHostControlLockTeamNoteRoomMessage(bool inLock)
        {
            VRMeetingMultiplayerHostControlLockTeamNoteRoomMessage msg = new VRMeetingMultiplayerHostControlLockTeamNoteRoomMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum(),
                inLock);

            Debug.Log("[VRMeetingMultiplayerManager][SendHostControlLockTeamNoteRoomMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
               + ", serialNum: " + msg.serialNum.ToString() + ", lock : " + inLock.ToString());

            CommonComponent.MessageInfo messageInfo = new CommonComponent.MessageInfo(CommonComponent.NetworkTargets.OTHERS, 1062,
                CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlLockTeamNoteRoomMessage>.SerializeToBytes(msg), "");

            SendMessage(messageInfo);
        }

        /// <summary>
        /// Forwards the sender and Lock to
        /// VRMeetingMultiplayerHostControlBeRequestLockTeamNoteEvent. It applies no flag itself.
        /// </summary>
        void OnReceiveHostControlLockTeamNoteRoomMessage(CommonComponent.MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerHostControlLockTeamNoteRoomMessage receiveMsg = CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlLockTeamNoteRoomMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveHostControlLockTeamNoteRoomMessage] Sender: " + receiveMsg.senderPlayerId
                + ", serialNum: " + receiveMsg.serialNum.ToString());

            CommonComponent.EventBus.TriggerEvent(new Events.Multiplayer.HostControl.VRMeetingMultiplayerHostControlBeRequestLockTeamNoteEvent(receiveMsg.senderPlayerId, receiveMsg.Lock));
        }


        /// <summary>
        /// Room-wide lock for 3D drawing, sent to OTHERS with integer code 1063 and only the
        /// sender, serial number and flag in the payload.
        /// </summary>
        public void SendHostControlLock3dDrawRoomMessage(bool inLock)
        {
            VRMeetingMultiplayerHostControlLock3dDrawRoomMessage msg = new VRMeetingMultiplayerHostControlLock3dDrawRoomMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum(),
                inLock);

            Debug.Log("[VRMeetingMultiplayerManager][SendHostControlLock3dDrawRoomMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
               + ", serialNum: " + msg.serialNum.ToString() + ", lock : " + inLock.ToString());

            CommonComponent.MessageInfo messageInfo = new CommonComponent.MessageInfo(CommonComponent.NetworkTargets.OTHERS, 1063,
                CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlLock3dDrawRoomMessage>.SerializeToBytes(msg), "");

            SendMessage(messageInfo);
        }

        /// <summary>
        /// Deserializes the 3D-draw lock payload and raises
        /// VRMeetingMultiplayerHostControlBeRequestLock3dDrawEvent with the sender and Lock.
        /// </summary>
        void OnReceiveHostControlLock3dDrawRoomMessage(CommonComponent.MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerHostControlLock3dDrawRoomMessage receiveMsg = CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlLock3dDrawRoomMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveHostControlLockTeamNoteRoomMessage] Sender: " + receiveMsg.senderPlayerId
                + ", serialNum: " + receiveMsg.serialNum.ToString());

            CommonComponent.EventBus.TriggerEvent(new Events.Multiplayer.HostControl.VRMeetingMultiplayerHostControlBeRequestLock3dDrawEvent(receiveMsg.senderPlayerId, receiveMsg.Lock));
        }

        /// <summary>
        /// Room-wide snapshot lock, sent to OTHERS with integer code 1067.
        /// </summary>
        public void SendHostControlLockSnapshotRoomMessage(bool inLock)
        {
            VRMeetingMultiplayerHostControlLockSnapshotRoomMessage msg = new VRMeetingMultiplayerHostControlLockSnapshotRoomMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum(),
                inLock);

            Debug.Log("[VRMeetingMultiplayerManager][SendHostControlLockSnapshotRoomMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + msg.serialNum.ToString() + ", lock : " + inLock.ToString());

            CommonComponent.MessageInfo messageInfo = new CommonComponent.MessageInfo(CommonComponent.NetworkTargets.OTHERS, 1067,
                CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlLockSnapshotRoomMessage>.SerializeToBytes(msg), "");

            SendMessage(messageInfo);
        }

        /// <summary>
        /// Forwards the sender and Lock to
        /// VRMeetingMultiplayerHostControlBeRequestLockSnapshotEvent without checking who sent it.
        /// </summary>
        void OnReceiveHostControlLockSnapshotRoomMessage(CommonComponent.MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerHostControlLockSnapshotRoomMessage receiveMsg = CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlLockSnapshotRoomMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveHostControlLockSnapshotRoomMessage] Sender: " + receiveMsg.senderPlayerId
                + ", serialNum: " + receiveMsg.serialNum.ToString());

            CommonComponent.EventBus.TriggerEvent(new Events.Multiplayer.HostControl.VRMeetingMultiplayerHostControlBeRequestLockSnapshotEvent(receiveMsg.senderPlayerId, receiveMsg.Lock));
        }

        /// <summary>
        /// Room-wide emoji lock, sent to OTHERS with integer code 1086.
        /// </summary>
        public void SendHostControlLockEmojiRoomMessage(bool inLock)
        {
            VRMeetingMultiplayerHostControlLockEmojiRoomMessage msg = new VRMeetingMultiplayerHostControlLockEmojiRoomMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum(),
                inLock);

            Debug.Log("[VRMeetingMultiplayerManager][SendHostControlLockEmojiRoomMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + msg.serialNum.ToString() + ", lock : " + inLock.ToString());

            CommonComponent.MessageInfo messageInfo = new CommonComponent.MessageInfo(CommonComponent.NetworkTargets.OTHERS, 1086,
                CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlLockEmojiRoomMessage>.SerializeToBytes(msg), "");

            SendMessage(messageInfo);
        }

        /// <summary>
        /// Forwards the sender and Lock to VRMeetingMultiplayerHostControlBeRequestLockEmojiEvent.
        /// </summary>
        void OnReceiveHostControlLockEmojiRoomMessage(CommonComponent.MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerHostControlLockEmojiRoomMessage receiveMsg = CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlLockEmojiRoomMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveHostControlLockEmojiRoomMessage] Sender: " + receiveMsg.senderPlayerId
                + ", serialNum: " + receiveMsg.serialNum.ToString());

            CommonComponent.EventBus.TriggerEvent(new Events.Multiplayer.HostControl.VRMeetingMultiplayerHostControlBeRequestLockEmojiEvent(receiveMsg.senderPlayerId, receiveMsg.Lock));
        }

        /// <summary>
        /// Makes one player a co-host. The code put into the payload is read at send time from
        /// VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.AuthenticationCode, so
        /// the current meeting room data must be set before this is called.
        /// </summary>
        public void SendHostControlAssignCoHostMessage(string inPlayerId, string inHostCode)
        {
            VRMeetingMultiplayerHostControlAssignCoHostMessage msg = new VRMeetingMultiplayerHostControlAssignCoHostMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum(),
                VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.AuthenticationCode);

            Debug.Log("[VRMeetingMultiplayerManager][SendHostControlAssignCoHostMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + msg.serialNum.ToString());
            // The recipient is named only by inPlayerId in MessageInfo, not inside the payload,
            // and SPECIFIC_PLAYER with integer code 1087 selects that player.
            CommonComponent.MessageInfo messageInfo = new CommonComponent.MessageInfo(CommonComponent.NetworkTargets.SPECIFIC_PLAYER, 1087,
                CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlAssignCoHostMessage>.SerializeToBytes(msg), inPlayerId);

            SendMessage(messageInfo);
        }

        /// <summary>
        /// The receiver gets the sender's room AuthenticationCode back as HostCode and passes it,
        /// with the sender id, to VRMeetingMultiplayerHostControlBeAssignedCoHostEvent.
        /// </summary>
        void OnReceiveHostControlAssignCoHostMessage(CommonComponent.MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerHostControlAssignCoHostMessage receiveMsg = CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlAssignCoHostMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveHostControlAssignCoHostMessage] Sender: " + receiveMsg.senderPlayerId
                + ", serialNum: " + receiveMsg.serialNum.ToString());

            CommonComponent.EventBus.TriggerEvent(new Events.Multiplayer.HostControl.VRMeetingMultiplayerHostControlBeAssignedCoHostEvent(receiveMsg.senderPlayerId, receiveMsg.HostCode));
        }

        /// <summary>
        /// Revokes co-host status. The payload carries only the sender and serial number, and the
        /// player is chosen by inPlayerId through SPECIFIC_PLAYER with integer code 1088.
        /// </summary>
        public void SendHostControlUnAssignCoHostMessage(string inPlayerId)
        {
            VRMeetingMultiplayerHostControlUnAssignCoHostMessage msg = new VRMeetingMultiplayerHostControlUnAssignCoHostMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum());

            Debug.Log("[VRMeetingMultiplayerManager][SendHostControlUnAssignCoHostMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + msg.serialNum.ToString());
            CommonComponent.MessageInfo messageInfo = new CommonComponent.MessageInfo(CommonComponent.NetworkTargets.SPECIFIC_PLAYER, 1088,
                CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlUnAssignCoHostMessage>.SerializeToBytes(msg), inPlayerId);

            SendMessage(messageInfo);
        }

        /// <summary>
        /// The event carries only the sender id. The payload names no one else, so the client that
        /// receives it is the one addressed.
        /// </summary>
        void OnReceiveHostControlUnAssignCoHostMessage(CommonComponent.MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerHostControlUnAssignCoHostMessage receiveMsg = CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlUnAssignCoHostMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveHostControlUnAssignCoHostMessage] Sender: " + receiveMsg.senderPlayerId
                + ", serialNum: " + receiveMsg.serialNum.ToString());

            CommonComponent.EventBus.TriggerEvent(new Events.Multiplayer.HostControl.VRMeetingMultiplayerHostControlBeUnAssignedCoHostEvent(receiveMsg.senderPlayerId));
        }

        /// <summary>
        /// Asks every other client to clear room data, sent to OTHERS with integer code 1120. The
        /// sender is not among the targets, so this message does not reach the sender's own client.
        /// </summary>
        public void SendHostControlClearRoomDataMessage()
        {
            VRMeetingMultiplayerHostControlClearRoomDataMessage msg = new VRMeetingMultiplayerHostControlClearRoomDataMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum());

            Debug.Log("[VRMeetingMultiplayerManager][SendHostControlClearRoomDataMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
               + ", serialNum: " + msg.serialNum.ToString());

            CommonComponent.MessageInfo messageInfo = new CommonComponent.MessageInfo(CommonComponent.NetworkTargets.OTHERS, 1120,
                CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlClearRoomDataMessage>.SerializeToBytes(msg), "");

            SendMessage(messageInfo);
        }

        /// <summary>
        /// Raises VRMeetingMultiplayerHostControlClearRoomDataEvent with only the sender id. What
        /// is cleared is decided by the event's listeners.
        /// </summary>
        void OnReceiveHostControlClearRoomDataMessage(CommonComponent.MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerHostControlClearRoomDataMessage receiveMsg = CommonComponent.SerializationHelper<VRMeetingMultiplayerHostControlClearRoomDataMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][VRMeetingMultiplayerHostControlClearRoomDataMessage] Sender: " + receiveMsg.senderPlayerId
                + ", serialNum: " + receiveMsg.serialNum.ToString());

            CommonComponent.EventBus.TriggerEvent(new Events.Multiplayer.HostControl.VRMeetingMultiplayerHostControlClearRoomDataEvent(receiveMsg.senderPlayerId));
        }

        /// <summary>
        /// Asks the other clients to start recording meeting minutes, sent to OTHERS with integer
        /// code 1082.
        /// </summary>
        public void SendStartRecordingMeetingMinutesMessage()
        {
            VRMeetingMultiplayerStartRecordingMeetingMinutesMessage msg = new VRMeetingMultiplayerStartRecordingMeetingMinutesMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum());

            Debug.Log("[VRMeetingMultiplayerManager][SendStartRecordingMeetingMinutesMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
               + ", serialNum: " + msg.serialNum.ToString());

            CommonComponent.MessageInfo messageInfo = new CommonComponent.MessageInfo(CommonComponent.NetworkTargets.OTHERS, 1082,
                CommonComponent.SerializationHelper<VRMeetingMultiplayerStartRecordingMeetingMinutesMessage>.SerializeToBytes(msg), "");

            SendMessage(messageInfo);
        }

        /// <summary>
        /// The event is built with no arguments, so the sender id and serial number appear only in
        /// this log line and not in anything the listeners receive.
        /// </summary>
        void OnReceiveStartRecordingMeetingMinutesMessage(CommonComponent.MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerStartRecordingMeetingMinutesMessage receiveMsg = CommonComponent.SerializationHelper<VRMeetingMultiplayerStartRecordingMeetingMinutesMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveStartRecordingMeetingMinutesMessage] Sender: " + receiveMsg.senderPlayerId
                + ", serialNum: " + receiveMsg.serialNum.ToString());

            CommonComponent.EventBus.TriggerEvent(new Events.MeetingMinutes.MeetingMinutesBeRequestToStartRecordingEvent());
        }


        /// <summary>
        /// Asks the other clients to stop recording meeting minutes, sent to OTHERS with integer
        /// code 1083.
        /// </summary>
        public void SendStopRecordingMeetingMinutesMessage()
        {
            VRMeetingMultiplayerStopRecordingMeetingMinutesMessage msg = new VRMeetingMultiplayerStopRecordingMeetingMinutesMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum());

            Debug.Log("[VRMeetingMultiplayerManager][SendStopRecordingMeetingMinutesMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
               + ", serialNum: " + msg.serialNum.ToString());

            CommonComponent.MessageInfo messageInfo = new CommonComponent.MessageInfo(CommonComponent.NetworkTargets.OTHERS, 1083,
                CommonComponent.SerializationHelper<VRMeetingMultiplayerStopRecordingMeetingMinutesMessage>.SerializeToBytes(msg), "");

            SendMessage(messageInfo);
        }

        /// <summary>
        /// As with the start message, the stop event carries no sender, so listeners cannot tell
        /// which client asked.
        /// </summary>
        void OnReceiveStopRecordingMeetingMinutesMessage(CommonComponent.MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerStopRecordingMeetingMinutesMessage receiveMsg = CommonComponent.SerializationHelper<VRMeetingMultiplayerStopRecordingMeetingMinutesMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveStopRecordingMeetingMinutesMessage] Sender: " + receiveMsg.senderPlayerId
                + ", serialNum: " + receiveMsg.serialNum.ToString());

            CommonComponent.EventBus.TriggerEvent(new Events.MeetingMinutes.MeetingMinutesBeRequestToStopRecordingEvent());
        }

        /// <summary>
        /// Announces that the desktop viewer is being shared. It targets ALL rather than the OTHERS
        /// used by the host-control messages, with integer code 1084.
        /// </summary>
        public void SendShareDesktopViewerMessage()
        {
            VRMeetingMultiplayerDesktopViewerShareMessage msg = new VRMeetingMultiplayerDesktopViewerShareMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
              GetSendMessageSerialNum());

            Debug.Log("[VRMeetingMultiplayerManager::SendShareDesktopViewerMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + msg.serialNum.ToString());

            CommonComponent.MessageInfo messageInfo = new CommonComponent.MessageInfo(CommonComponent.NetworkTargets.ALL, 1084,
                CommonComponent.SerializationHelper< VRMeetingMultiplayerDesktopViewerShareMessage>.SerializeToBytes(msg), "");

            SendMessage(messageInfo);
        }

        /// <summary>
        /// Raises VRMeetingMultiplayerDesktopViewerShareEvent from the Events.Multiplayer
        /// namespace, not HostControl, with the sender id so listeners know whose desktop is
        /// shared.
        /// </summary>
        void OnReceiveShareDesktopViewerMessage(CommonComponent.MessageInfo messageInfo)
        {
            VRMeetingMultiplayerDesktopViewerShareMessage receiveMsg = CommonComponent.SerializationHelper<VRMeetingMultiplayerDesktopViewerShareMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager::OnReceiveShareDesktopViewerMessage] Sender: " + receiveMsg.senderPlayerId
                + ", serialNum: " + receiveMsg.serialNum.ToString());

            CommonComponent.EventBus.TriggerEvent(new Events.Multiplayer.VRMeetingMultiplayerDesktopViewerShareEvent(receiveMsg.senderPlayerId));
        }

        /// <summary>
        /// Counterpart to the share message, also sent to ALL, with integer code 1085. The payload
        /// holds only the sender and serial number.
        /// </summary>
        public void SendUnShareDesktopViewerMessage()
        {
            VRMeetingMultiplayerDesktopViewerUnShareMessage msg = new VRMeetingMultiplayerDesktopViewerUnShareMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
              GetSendMessageSerialNum());

            Debug.Log("[VRMeetingMultiplayerManager::SendShareDesktopViewerMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + msg.serialNum.ToString());

            CommonComponent.MessageInfo messageInfo = new CommonComponent.MessageInfo(CommonComponent.NetworkTargets.ALL, 1085,
                CommonComponent.SerializationHelper<VRMeetingMultiplayerDesktopViewerUnShareMessage>.SerializeToBytes(msg), "");

            SendMessage(messageInfo);
        }

        /// <summary>
        /// Raises VRMeetingMultiplayerDesktopViewerUnShareEvent with the sender id, so listeners
        /// can match it to the earlier share from the same player.
        /// </summary>
        void OnReceiveUnShareDesktopViewerMessage(CommonComponent.MessageInfo messageInfo)
        {
            VRMeetingMultiplayerDesktopViewerUnShareMessage receiveMsg = CommonComponent.SerializationHelper<VRMeetingMultiplayerDesktopViewerUnShareMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager::OnReceiveUnShareDesktopViewerMessage] Sender: " + receiveMsg.senderPlayerId
                + ", serialNum: " + receiveMsg.serialNum.ToString());

            CommonComponent.EventBus.TriggerEvent(new Events.Multiplayer.VRMeetingMultiplayerDesktopViewerUnShareEvent(receiveMsg.senderPlayerId));
        }
        /// <summary>
        /// Shares a PDF view with the other clients. The file name, folder, page index, the two
        /// move values, the scale and the blob URL are copied into the payload in that order, after
        /// the sender id and serial number.
        /// </summary>
        public void SendSharePdfMessage(string inFilename, string inUnderFolder, int inPageIndex, float inMoveX, float inMoveY, float inScale, string inBlobUrl)
        {
            VRMeetingMultiplayerSharePdfMessage msg = new VRMeetingMultiplayerSharePdfMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
            GetSendMessageSerialNum(), inFilename, inUnderFolder, inPageIndex, inMoveX, inMoveY, inScale, inBlobUrl);
            // Only the sender and serial number are logged, so the page, scale and URL values do
            // not show up in this log.
            Debug.Log("[VRMeetingMultiplayerManager::SendSharePdfMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                       + ", serialNum: " + msg.serialNum.ToString());

            // Sent to OTHERS with an empty player id and integer code 1038, so every other client
            // gets the same view values.
            CommonComponent.MessageInfo messageInfo = new CommonComponent.MessageInfo(CommonComponent.NetworkTargets.OTHERS, 1038,
                CommonComponent.SerializationHelper<VRMeetingMultiplayerSharePdfMessage>.SerializeToBytes(msg), "");

            SendMessage(messageInfo);
        }
    }
    #endregion
}
