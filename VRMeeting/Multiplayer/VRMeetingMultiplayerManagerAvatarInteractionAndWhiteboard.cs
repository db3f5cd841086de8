/*
 * Sends and receives the peer messages for avatar touch interactions, emoji status, private talk,
 * screen-capture toggling, subregion entry and the shared whiteboard. Each Send method builds a
 * message object stamped with the local profile id and a fresh serial number from
 * GetSendMessageSerialNum. It serializes that object with SerializationHelper, wraps it in a
 * MessageInfo with a numeric message code and a routing target (ALL, OTHERS or one player id), and
 * hands it to SendMessage. Each OnReceive method reverses this: it deserializes MessageInfo.data
 * into the matching message type and republishes the fields as a typed EventBus event, so other
 * code reacts to events rather than to raw bytes. A sender and its receiver must agree on both the
 * code and the message type.
 */
using UnityEngine;
using CommonComponent.Multiplayer;
using CommonComponent;
//using CommonComponent.Multiplayer.VC;
//using VRMeeting.MessageName;
using VRMeeting.AvatarCollider;
using VRMeeting.Emoji;
using VRMeeting.PrivateTalk;
//using CommonComponent.Multiplayer.Text;

namespace VRMeeting.Multiplayer
{
    public partial class VRMeetingMultiplayerManager : MultiplayerManager
    {
        //+++[1066] VRMeeting check high five speed and trigger effect
        private void OnReceiveCheckHighFiveSpeedMessage(MessageInfo inMsgInfo)
        {
            // The message type is chosen by this method, not read from the bytes, so decoding only
            // works when inMsgInfo.data holds a serialized
            // VRMeetingMultiplayerCheckHighFiveSpeedMessage.
            VRMeetingMultiplayerCheckHighFiveSpeedMessage receivedMessage = SerializationHelper<VRMeetingMultiplayerCheckHighFiveSpeedMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnCheckHighFiveSpeedMessage] Sender: " + receivedMessage.senderPlayerId + 
                                                                                ", serialNum: " + receivedMessage.serialNum + 
                                                                                ", avgInitiatorHandSpeed: " + receivedMessage.avgInitiatorHandSpeed +
                                                                                ", otherHandSide: " + receivedMessage.otherHandSide);
            // Only the sender id, the averaged initiator hand speed and the other hand side reach
            // subscribers. serialNum appears in the log line above and is not passed on.
            EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerCheckHighFiveSpeedEvent>(new VRMeeting.Events.Multiplayer.VRMeetingMultiplayerCheckHighFiveSpeedEvent(receivedMessage.senderPlayerId,
                                                                                                                                                                                      receivedMessage.avgInitiatorHandSpeed,
                                                                                                                                                                                      receivedMessage.otherHandSide));
        }

        //+++[1067] VRMeeting Trigger High fives effect
        public void SendTriggerHighFiveMessage(string otherUserId, Vector3 effectPos, Quaternion effectRot, int effectSize)
        {
            // The payload holds the local user's id, a new serial number and the effect's
            // position, rotation and size. Who gets it is decided by the routing target below, not
            // by anything in the payload.
            VRMeetingMultiplayerTriggerHighFiveMessage sendingMessage = new VRMeetingMultiplayerTriggerHighFiveMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                                                                                                        GetSendMessageSerialNum(),
                                                                                                                        effectPos, effectRot, effectSize);
            Debug.Log("[VRMeetingMultiplayerManager][SendTriggerHighFiveMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + sendingMessage.serialNum +
                    "effetPos: " + effectPos + "effetRot: " + effectRot + "effectSize: " + effectSize);
            // Routed to NetworkTargets.ALL under code 1066, so every participant receives the same
            // effect position, rotation and size, rather than one chosen player.
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.ALL, 1066, SerializationHelper<VRMeetingMultiplayerTriggerHighFiveMessage>.SerializeToBytes(sendingMessage));
            SendMessage(messageInfo);
        }

        private void OnReceiveTriggerHighFiveMessage(MessageInfo inMsgInfo)
        {
            // Mirrors SendTriggerHighFiveMessage: the position, the rotation (read from the field
            // effetcRot) and the size are forwarded unchanged together with the sender's id.
            VRMeetingMultiplayerTriggerHighFiveMessage receivedMessage = SerializationHelper<VRMeetingMultiplayerTriggerHighFiveMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveTriggerHighFiveMessage] Sender: " + receivedMessage.senderPlayerId + ", serialNum: " + receivedMessage.serialNum +
                    ", effectPos: " + receivedMessage.effectPos + ", effetRot: " + receivedMessage.effetcRot + ", effectSize: " + receivedMessage.effectSize);
            EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerTriggerHighFiveEvent>(new VRMeeting.Events.Multiplayer.VRMeetingMultiplayerTriggerHighFiveEvent(receivedMessage.senderPlayerId,
                                                                                                                                                       receivedMessage.effectPos,
                                                                                                                                                       receivedMessage.effetcRot,
                                                                                                                                                       receivedMessage.effectSize));
        }

        //+++[1071] Avatar Handshake 
        public void SendAvatarHandshakeMessage(VRMeetingAvatarHandshakeController.HandshakeMatchData handshakeMatchData, TouchState touchState)
        {
            // Built from the match data and the current touch state. The recipient is not a
            // separate parameter: it is read back from the constructed message's otherUserId, so
            // it is whatever partner id that message holds.
            VRMeetingAvatarHandshakeMessage sendingMessage = new VRMeetingAvatarHandshakeMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                                                                                                        GetSendMessageSerialNum(),
                                                                                                                        handshakeMatchData, touchState);

            Debug.Log("[VRMeetingMultiplayerManager][SendAvatarHandshakeMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + sendingMessage.serialNum +
                    ", colliderType: " + sendingMessage.colliderType + ", otherUserId: " + sendingMessage.otherUserId + ", touchState:" + sendingMessage.touchState + ", isMaster:" + sendingMessage.isMaster);
            // SPECIFIC_PLAYER with otherUserId as the target, so only the matched partner receives
            // code 1071. This differs from the 1072 sync message below, which goes to everyone
            // else.
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, 1071, SerializationHelper<VRMeetingAvatarHandshakeMessage>.SerializeToBytes(sendingMessage), sendingMessage.otherUserId);
            SendMessage(messageInfo);
        }

        private void OnReceiveAvatarHandshakeMessage(MessageInfo messageInfo)
        {
            // Decodes the same VRMeetingAvatarHandshakeMessage type that
            // SendAvatarHandshakeMessage serializes, so both sides must share that type's layout.
            VRMeetingAvatarHandshakeMessage receivedMessage = SerializationHelper<VRMeetingAvatarHandshakeMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveAvatarHandshakeMessage] Sender: " + receivedMessage.senderPlayerId + ", serialNum: " + receivedMessage.serialNum +
                    ", colliderType: " + receivedMessage.colliderType + ", otherUserId: " + receivedMessage.otherUserId + ", touchState:" + receivedMessage.touchState + ", isMaster:" + receivedMessage.isMaster);
            // The whole message, including colliderType, otherUserId, touchState and isMaster,
            // goes to subscribers inside the event instead of being unpacked into separate
            // arguments.
            EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerHandshakeEvent>(new VRMeeting.Events.Multiplayer.VRMeetingMultiplayerHandshakeEvent(receivedMessage));
        }

        //+++[1072] Avatar Handshake Sync
        
        public void SendAvatarSyncHandshakeMessage(string maseterUserId, string slaveUserId, AvatarColliderType colliderType, TouchState touchState)
        {
            // Unlike the 1071 handshake sent to a single partner, this carries both the master and
            // the slave ids, taken from the parameter spelled maseterUserId and from slaveUserId.
            // Players outside the pair can therefore learn who is touching whom, with which
            // collider and in which touch state.
            VRMeetingAvatarSyncHandshakeMessage sendingMessage = new VRMeetingAvatarSyncHandshakeMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                                                                                                        GetSendMessageSerialNum(),
                                                                                                                        maseterUserId, slaveUserId, colliderType, touchState);

            Debug.Log("[VRMeetingMultiplayerManager][SendAvatarSyncHandshakeMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + sendingMessage.serialNum +
                    ", colliderType: " + sendingMessage.colliderType + ", masterUserId: " + sendingMessage.masterUserId + ", touchState:" + sendingMessage.touchState + ", slaveUserId:" + sendingMessage.slaveUserId);
            // OTHERS, unlike the ALL target used for the high-five effect, leaves the sender out
            // of the recipients of code 1072.
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, 1072, SerializationHelper<VRMeetingAvatarSyncHandshakeMessage>.SerializeToBytes(sendingMessage));
            SendMessage(messageInfo);
        }

        private void OnReceiveAvatarSyncHandshakeMessage(MessageInfo messageInfo)
        {
            VRMeetingAvatarSyncHandshakeMessage receivedMessage = SerializationHelper<VRMeetingAvatarSyncHandshakeMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveAvatarSyncHandshakeMessage] Sender: " + receivedMessage.senderPlayerId + ", serialNum: " + receivedMessage.serialNum +
                    ", colliderType: " + receivedMessage.colliderType + ", masterUserId: " + receivedMessage.masterUserId + ", touchState:" + receivedMessage.touchState + ", slaveUserId:" + receivedMessage.slaveUserId);
            
            // Forwarded as the full message object, so subscribers can compare masterUserId and
            // slaveUserId with their own id.
            EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerSyncHandshakeEvent>(new VRMeeting.Events.Multiplayer.VRMeetingMultiplayerSyncHandshakeEvent(receivedMessage));
        }

        //+++[1069] Emoji Status Update
        public void SendUpdateEmojiStatusMessage(bool isRightHandSpawning, bool isLeftHandSpawning, EmojiType rightHandEmojiType, EmojiType leftHandEmojiType, string targetPlayerID = null)
        {
            // Both hands' spawning flags and emoji types travel together in one message. A
            // receiver therefore always gets a full snapshot of the sender's two hands, not a
            // change to a single hand.
            VRMeetingMultiplayerUpdateEmojiStatusMessage sendingMessage = new VRMeetingMultiplayerUpdateEmojiStatusMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                                                                                                        GetSendMessageSerialNum(),
                                                                                                                        isRightHandSpawning, isLeftHandSpawning, rightHandEmojiType, leftHandEmojiType);
            Debug.Log("[VRMeetingMultiplayerManager][SendChangeEmojiMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + sendingMessage.serialNum +
                        ", right hand spawning: " + sendingMessage.isRightHandSpawning + ", left hand spawning: " + sendingMessage.isLeftHandSpawning +
                        ", right hand emoji type: "+ sendingMessage.rightHandEmojiType + ", left hand emoji type: "+ sendingMessage.leftHandEmojiType);
            MessageInfo messageInfo;
            // A null or empty target means broadcast. For example, targetPlayerID null sends to
            // OTHERS, while targetPlayerID "p2" sends with SPECIFIC_PLAYER to p2 alone. Both
            // branches use code 1069 and the same bytes, so the receiver cannot tell which branch
            // was taken.
            if (string.IsNullOrEmpty(targetPlayerID))
            {
                messageInfo = new MessageInfo(NetworkTargets.OTHERS, 1069, SerializationHelper<VRMeetingMultiplayerUpdateEmojiStatusMessage>.SerializeToBytes(sendingMessage));
            }
            else
            {
                messageInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, 1069, SerializationHelper<VRMeetingMultiplayerUpdateEmojiStatusMessage>.SerializeToBytes(sendingMessage), targetPlayerID);
            }
            // A single SendMessage call serves both branches, so the payload is serialized once
            // whichever route was chosen.
            SendMessage(messageInfo);
        }
        
        private void OnReceiveUpdateEmojiStatusMessage(MessageInfo inMsgInfo)
        {
            // One decoder serves both the broadcast and the single-player variants, because they
            // share code 1069 and the message type.
            VRMeetingMultiplayerUpdateEmojiStatusMessage receivedMessage = SerializationHelper<VRMeetingMultiplayerUpdateEmojiStatusMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveUpdateEmojiStatusMessage] Sender: " + receivedMessage.senderPlayerId + 
                                                                                ", serialNum: " + receivedMessage.serialNum +
                                                                                ", right hand spawning: " + receivedMessage.isRightHandSpawning +
                                                                                ", left hand spawning: " + receivedMessage.isLeftHandSpawning +
                                                                                ", right hand emoji type: "+ receivedMessage.rightHandEmojiType +
                                                                                ", left hand emoji type: "+ receivedMessage.leftHandEmojiType);
            // All four emoji fields and the sender id are forwarded as separate event arguments.
            // serialNum is logged but not passed on.
            EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerUpdateEmojiStatusEvent>(new VRMeeting.Events.Multiplayer.VRMeetingMultiplayerUpdateEmojiStatusEvent(receivedMessage.senderPlayerId,
                                                                                                                                                                                      receivedMessage.isRightHandSpawning,
                                                                                                                                                                                      receivedMessage.isLeftHandSpawning,
                                                                                                                                                                                      receivedMessage.rightHandEmojiType,
                                                                                                                                                                                      receivedMessage.leftHandEmojiType));
        }

        //+++[1073] PrivateTalk
        
        public void SendPrivateTalkInviteMessage(string receiverUserId)
        {
            // The invite payload holds only the sender id and a serial number. The invitee is
            // named only by the routing target, so the receiving side learns who invited it from
            // senderPlayerId.
            VRMeetingPrivateTalkInviteMessage sendingMessage = new VRMeetingPrivateTalkInviteMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                                                                                                        GetSendMessageSerialNum());

            Debug.Log("[VRMeetingMultiplayerManager][SendPrivateTalkInviteMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + sendingMessage.serialNum +
                    ", receiverUserId: " + receiverUserId);
            // Code 1073, addressed to receiverUserId alone.
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, 1073, SerializationHelper<VRMeetingPrivateTalkInviteMessage>.SerializeToBytes(sendingMessage), receiverUserId);
            SendMessage(messageInfo);
        }

        private void OnReceivePrivateTalkInviteMessage(MessageInfo messageInfo)
        {
            // Decodes the invite that SendPrivateTalkInviteMessage built. The payload has no
            // receiver field, because delivery already selected this player.
            VRMeetingPrivateTalkInviteMessage receivedMessage = SerializationHelper<VRMeetingPrivateTalkInviteMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceivePrivateTalkInviteMessage] Sender: " + receivedMessage.senderPlayerId + ", serialNum: " + receivedMessage.serialNum);
            // The inviter's id, needed to address SendPrivateTalkResponseMessage, is
            // receivedMessage.senderPlayerId, which is carried inside the event's message.
            EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingPrivateTalkInviteEvent>(new VRMeeting.Events.Multiplayer.VRMeetingPrivateTalkInviteEvent(receivedMessage));
        }
        
        public void SendPrivateTalkResponseMessage(string inviterUserId, bool isAllowed)
        {
            // The reply carries only isAllowed and the responder's id. It goes back to
            // inviterUserId under its own code 1074, separate from the invite's 1073.
            VRMeetingPrivateTalkResponseMessage sendingMessage = new VRMeetingPrivateTalkResponseMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                                                                                                        GetSendMessageSerialNum(), isAllowed);

            Debug.Log("[VRMeetingMultiplayerManager][SendPrivateTalkResponseMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + sendingMessage.serialNum +
                    ", isAllowed: " + sendingMessage.isAllowed + ", inviterUserId: " + inviterUserId);
            // Each private-talk step (invite 1073, response 1074, establish 1075, status 1076) has
            // its own code and payload type, so they are told apart by code rather than by a field
            // in the data.
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, 1074, SerializationHelper<VRMeetingPrivateTalkResponseMessage>.SerializeToBytes(sendingMessage), inviterUserId);
            SendMessage(messageInfo);
        }
        
        private void OnReceivePrivateTalkResponseMessage(MessageInfo messageInfo)
        {
            VRMeetingPrivateTalkResponseMessage receivedMessage = SerializationHelper<VRMeetingPrivateTalkResponseMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceivePrivateTalkResponseMessage] Sender: " + receivedMessage.senderPlayerId + ", serialNum: " + receivedMessage.serialNum +
                    ", isAllowed:" + receivedMessage.isAllowed);
            // The event wraps the whole message, so subscribers read both isAllowed and who
            // answered, through senderPlayerId.
            EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingPrivateTalkResponseEvent>(new VRMeeting.Events.Multiplayer.VRMeetingPrivateTalkResponseEvent(receivedMessage));
        }
        
        public void SendPrivateTalkEstablishMessage(string receiverUserId, byte voGroupId)
        {
            // voGroupId is a byte, so only values 0 to 255 can be sent. It goes to the single
            // receiver under code 1075.
            VRMeetingPrivateTalkEstablishMessage sendingMessage = new VRMeetingPrivateTalkEstablishMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                                                                                                        GetSendMessageSerialNum(), voGroupId);

            Debug.Log("[VRMeetingMultiplayerManager][SendPrivateTalkEstablishMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + sendingMessage.serialNum +
                    ", voGroupId: " + sendingMessage.voGroupId  + ", receiverUserId: " + receiverUserId);
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, 1075, SerializationHelper<VRMeetingPrivateTalkEstablishMessage>.SerializeToBytes(sendingMessage), receiverUserId);
            SendMessage(messageInfo);
        }
        
        private void OnReceivePrivateTalkEstablishMessage(MessageInfo messageInfo)
        {
            // The voGroupId read here is the same byte the establishing player passed in, and it
            // is handed on unchanged inside the event.
            VRMeetingPrivateTalkEstablishMessage receivedMessage = SerializationHelper<VRMeetingPrivateTalkEstablishMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceivePrivateTalkEstablishMessage] Sender: " + receivedMessage.senderPlayerId + ", serialNum: " + receivedMessage.serialNum +
                    ", voGroupId:" + receivedMessage.voGroupId);
            EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingPrivateTalkEstablishEvent>(new VRMeeting.Events.Multiplayer.VRMeetingPrivateTalkEstablishEvent(receivedMessage));
        }
        
        public void SendPrivateTalkStatusMessage(string receiverUserId, PrivateTalkStatus talkingStatus)
        {
            // talkingStatus is sent as a PrivateTalkStatus value to one receiver under code 1076.
            // The payload does not name the receiver, only the sender.
            VRMeetingPrivateTalkStatusMessage sendingMessage = new VRMeetingPrivateTalkStatusMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                                                                                                        GetSendMessageSerialNum(), talkingStatus);

            Debug.Log("[VRMeetingMultiplayerManager][SendPrivateTalkStatusMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + sendingMessage.serialNum +
                    ", talkingStatus: " + sendingMessage.talkingStatus  + ", receiverUserId: " + receiverUserId);
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, 1076, SerializationHelper<VRMeetingPrivateTalkStatusMessage>.SerializeToBytes(sendingMessage), receiverUserId);
            SendMessage(messageInfo);
        }
        
        private void OnReceivePrivateTalkStatusMessage(MessageInfo messageInfo)
        {
            VRMeetingPrivateTalkStatusMessage receivedMessage = SerializationHelper<VRMeetingPrivateTalkStatusMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceivePrivateTalkStatusMessage] Sender: " + receivedMessage.senderPlayerId + ", serialNum: " + receivedMessage.serialNum +
                    ", talkingStatus:" + receivedMessage.talkingStatus);
            // Subscribers get the full message, so the sender id and talkingStatus arrive
            // together.
            EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingPrivateTalkStatusEvent>(new VRMeeting.Events.Multiplayer.VRMeetingPrivateTalkStatusEvent(receivedMessage));
        }

        //+++[1078] Screen Capature Floating Window Enable Screen Capture
        public void SendEnableScreenCaptureMessage(bool isEnable)
        {
            // Carries only the on/off flag plus the sender id and serial number.
            VRMeetingMultiplayerEnableScreenCaptureMessage sendingMessage = new VRMeetingMultiplayerEnableScreenCaptureMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                                                                                                        GetSendMessageSerialNum(), isEnable);
            Debug.Log("[VRMeetingMultiplayerManager][SendEnableScreenCaptureMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + sendingMessage.serialNum +
                    ", isEnable: " + isEnable);
            // Code 1078 to OTHERS, so the player who toggled capture does not receive its own
            // message.
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, 1078, SerializationHelper<VRMeetingMultiplayerEnableScreenCaptureMessage>.SerializeToBytes(sendingMessage));
            SendMessage(messageInfo);
        }

        private void OnReceiveEnableScreenCaptureMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerEnableScreenCaptureMessage receivedMessage = SerializationHelper<VRMeetingMultiplayerEnableScreenCaptureMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveEnableScreenCaptureMessage] Sender: " + receivedMessage.senderPlayerId + ", serialNum: " + receivedMessage.serialNum +
                    ", isEnable: " + receivedMessage.isEnable);
            // The sender's id is forwarded with the flag, so subscribers know whose screen capture
            // changed.
            EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerEnableScreenCaptureEvent>(new VRMeeting.Events.Multiplayer.VRMeetingMultiplayerEnableScreenCaptureEvent(receivedMessage.senderPlayerId, 
                                                                                                                                                                                     receivedMessage.isEnable));
        }

        //+++[1089] Enter Subregion sync
        public void SendEnterSubregionMessage(string enterSubregionId)
        {
            // Both subregion senders build the same message type under code 1089. This one goes to
            // every other player.
            VRMeetingMultiplayerEnterSubregionMessage sendingMessage = new VRMeetingMultiplayerEnterSubregionMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, 
                                                                                GetSendMessageSerialNum(), enterSubregionId);
            Debug.Log("[VRMeetingMultiplayerManager][SendEnterSubregionMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + sendingMessage.serialNum +
                    ", enterSubregionId: " + enterSubregionId);
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, 1089, SerializationHelper<VRMeetingMultiplayerEnterSubregionMessage>.SerializeToBytes(sendingMessage));
            SendMessage(messageInfo);
        }

        /// <summary>
        /// Same payload and code as SendEnterSubregionMessage, but addressed to targetUserId only.
        /// The receiver handles both the same way because nothing in the bytes marks the
        /// difference.
        /// </summary>
        public void SendEnterSubregionMessageToSpecificPlayer(string targetUserId, string enterSubregionId)
        {
            VRMeetingMultiplayerEnterSubregionMessage sendingMessage = new VRMeetingMultiplayerEnterSubregionMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, 
                                                                                GetSendMessageSerialNum(), enterSubregionId);
            Debug.Log("[VRMeetingMultiplayerManager][SendEnterSubregionMessageToSpecificUser] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + 
                sendingMessage.serialNum + ", targetUserId: " + targetUserId +  ", enterSubregionId: " + enterSubregionId);
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, 1089, SerializationHelper<VRMeetingMultiplayerEnterSubregionMessage>.SerializeToBytes(sendingMessage), targetUserId);
            SendMessage(messageInfo);
        }

        private void OnReceiveEnterSubregionMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerEnterSubregionMessage receivedMessage = SerializationHelper<VRMeetingMultiplayerEnterSubregionMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveEnterSubregionMessage] Sender: " + receivedMessage.senderPlayerId + ", serialNum: " + receivedMessage.serialNum +
                    ", enterSubregionId: " + receivedMessage.enterSubregionId);
            // Raised as OtherPlayerEnterSubregionEvent with the sender and the subregion id. The
            // broadcast sender uses OTHERS, so a player's own entry does not come back to it
            // through this path.
            EventBus.TriggerEvent<VRMeeting.Events.RoomSubregion.OtherPlayerEnterSubregionEvent>(new VRMeeting.Events.RoomSubregion.OtherPlayerEnterSubregionEvent(receivedMessage.senderPlayerId, 
                                                                                                                                                                         receivedMessage.enterSubregionId));
        }

        //+++[1100] Whiteboard Pen Message
        public void SendWhiteboardPenMessage(bool isPenOpened, Color penColor, bool isEraserOpened, Hand activedHand)
        {
            // The constructor takes only the sender id and serial number, and the pen state is
            // assigned field by field afterward. The Color is stored as four separate channel
            // floats and the Hand enum as its int value.
            VRMeetingMultiplayerWhiteboardPenMessage sendingMessage = new VRMeetingMultiplayerWhiteboardPenMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                                                                GetSendMessageSerialNum());
            sendingMessage.isPenOpened = isPenOpened;
            sendingMessage.isEraserOpened = isEraserOpened; 
            // For example, a half-transparent red (1, 0, 0, 0.5) is sent as penColorR=1,
            // penColorG=0, penColorB=0, penColorA=0.5.
            sendingMessage.penColorR = penColor.r; 
            sendingMessage.penColorG = penColor.g; 
            sendingMessage.penColorB = penColor.b; 
            sendingMessage.penColorA = penColor.a;
            // The cast stores the enum's underlying number. Sender and receiver must share the
            // same Hand values for that number to mean the same hand on each side.
            sendingMessage.activedHand = (int)activedHand;

            // Code 1128 is shared by both pen overloads. This overload goes to all other players.
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, 1128, SerializationHelper<VRMeetingMultiplayerWhiteboardPenMessage>.SerializeToBytes(sendingMessage));
            SendMessage(messageInfo);
        }

        //+++[1105] Whiteboard Pen Message Specific
        public void SendWhiteboardPenMessage(bool isPenOpened, Color penColor, bool isEraserOpened, Hand activedHand, string playerId)
        {
            // Packing is identical to the broadcast overload. Only the routing differs: the state
            // goes to playerId alone.
            VRMeetingMultiplayerWhiteboardPenMessage sendingMessage = new VRMeetingMultiplayerWhiteboardPenMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                                                                GetSendMessageSerialNum());
            sendingMessage.isPenOpened = isPenOpened;
            sendingMessage.isEraserOpened = isEraserOpened; 
            sendingMessage.penColorR = penColor.r; 
            sendingMessage.penColorG = penColor.g; 
            sendingMessage.penColorB = penColor.b; 
            sendingMessage.penColorA = penColor.a;
            sendingMessage.activedHand = (int)activedHand;

            // SPECIFIC_PLAYER with playerId, same code 1128, so the receiving handler is the same
            // as for the broadcast.
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, 1128, SerializationHelper<VRMeetingMultiplayerWhiteboardPenMessage>.SerializeToBytes(sendingMessage), playerId);
            SendMessage(messageInfo);
        }

        private void OnReceiveWhiteboardPenMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerWhiteboardPenMessage receivedMessage = SerializationHelper<VRMeetingMultiplayerWhiteboardPenMessage>.DeserializeFromBytes(messageInfo.data);
            // Color.black is only a starting value. All four channels, including alpha, are
            // overwritten below, so a received (0, 0, 1, 1) yields opaque blue whatever the
            // default was.
            Color penColor = Color.black;
            penColor.r = receivedMessage.penColorR;
            penColor.g = receivedMessage.penColorG;
            penColor.b = receivedMessage.penColorB;
            penColor.a = receivedMessage.penColorA;

            // activedHand is passed on as the received int, not converted back to Hand in this
            // method.
            EventBus.TriggerEvent<VRMeeting.Events.Whiteboard.OtherWhiteboardPenEvent>(new VRMeeting.Events.Whiteboard.OtherWhiteboardPenEvent(receivedMessage.senderPlayerId, receivedMessage.isPenOpened, penColor, receivedMessage.isEraserOpened, receivedMessage.activedHand));
        }

        //+++[1101] Whiteboard Pen Request Message
        public void SendWhiteboardPenRequestMessage()
        {
            // The request carries only the sender id and serial number. Receivers learn who asked
            // from senderPlayerId.
            VRMeetingMultiplayerWhiteboardPenRequestMessage sendingMessage = new VRMeetingMultiplayerWhiteboardPenRequestMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                                                                GetSendMessageSerialNum());

            // Code 1129, sent to every other player.
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, 1129, SerializationHelper<VRMeetingMultiplayerWhiteboardPenRequestMessage>.SerializeToBytes(sendingMessage));
            SendMessage(messageInfo);
        }

        private void OnReceiveWhiteboardPenRequestMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerWhiteboardPenRequestMessage receivedMessage = SerializationHelper<VRMeetingMultiplayerWhiteboardPenRequestMessage>.DeserializeFromBytes(messageInfo.data);
            // The requester's id is the only field the event gets. It is a player id of the kind
            // the playerId overload of SendWhiteboardPenMessage takes.
            EventBus.TriggerEvent<VRMeeting.Events.Whiteboard.RequestWhiteboardPenEvent>(new VRMeeting.Events.Whiteboard.RequestWhiteboardPenEvent(receivedMessage.senderPlayerId));
        }

        //+++[1102] Whiteboard line data message
        public void SendWhiteboarSyncLineDataMessage(string serializedData)
        {
            // Passes true as the last constructor argument, which the receiver reads back as
            // isSyncData. This method and SendWhiteboardAddLineMessage share code 1130 and the
            // message type, so that flag alone tells a full sync from an added line.
            VRMeetingMultiplayerWhiteboardLineDataMessage sendingMessage = new VRMeetingMultiplayerWhiteboardLineDataMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                                                                GetSendMessageSerialNum(), serializedData, true);

            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, 1130, SerializationHelper<VRMeetingMultiplayerWhiteboardLineDataMessage>.SerializeToBytes(sendingMessage));
            SendMessage(messageInfo);
        }

        //+++[1102] Whiteboard line data message
        public void SendWhiteboardAddLineMessage(string serializedData)
        {
            // Same as the sync sender but with the flag false, marking the data as an added line.
            // serializedData is passed through as an opaque string and is not parsed here.
            VRMeetingMultiplayerWhiteboardLineDataMessage sendingMessage = new VRMeetingMultiplayerWhiteboardLineDataMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                                                                GetSendMessageSerialNum(), serializedData, false);

            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, 1130, SerializationHelper<VRMeetingMultiplayerWhiteboardLineDataMessage>.SerializeToBytes(sendingMessage));
            SendMessage(messageInfo);
        }

        private void OnReceiveWhiteboardLineDataMessage(MessageInfo messageInfo)
        {
            // One decoder serves both the sync and the add-line senders, since they share code
            // 1130.
            VRMeetingMultiplayerWhiteboardLineDataMessage receivedMessage = SerializationHelper<VRMeetingMultiplayerWhiteboardLineDataMessage>.DeserializeFromBytes(messageInfo.data);

            // Only the line data and the sync flag are raised. The sender id and serial number are
            // dropped, so this event does not say which player sent the data.
            EventBus.TriggerEvent<VRMeeting.Events.Whiteboard.WhiteboardSyncLineDataEvent>(new VRMeeting.Events.Whiteboard.WhiteboardSyncLineDataEvent(receivedMessage.lineData, receivedMessage.isSyncData));
        }

        //+++[1103] Whiteboard delete line message
        public void SendWhiteboardDeleteLineMessage(long boardId, string lineId)
        {
            // The board id (a long) and the line id both travel in the message and are handed to
            // subscribers together.
            VRMeetingMultiplayerWhiteboardDeleteLineMessage sendingMessage = new VRMeetingMultiplayerWhiteboardDeleteLineMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                                                                GetSendMessageSerialNum(), boardId, lineId);
            
            Debug.Log("[VRMeetingMultiplayerManager][SendWhiteboardDeleteLineMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + sendingMessage.serialNum +
                    ", boardId: " + boardId + ", lineId:" + lineId);
            
            // Sent to ALL under code 1131, unlike the add-line path, which goes to OTHERS. If ALL
            // includes the sender, the sender's own deletion also arrives through
            // OnReceiveWhiteboardDeleteLineMessage.
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.ALL, 1131, SerializationHelper<VRMeetingMultiplayerWhiteboardDeleteLineMessage>.SerializeToBytes(sendingMessage));
            SendMessage(messageInfo);
        }

        private void OnReceiveWhiteboardDeleteLineMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerWhiteboardDeleteLineMessage receivedMessage = SerializationHelper<VRMeetingMultiplayerWhiteboardDeleteLineMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveWhiteboardDeleteLineMessage] Sender: " + receivedMessage.senderPlayerId + ", serialNum: " + receivedMessage.serialNum +
                    ", boardId: " + receivedMessage.boardId + ", lineId:" + receivedMessage.lineId);

            // Only boardId and lineId reach subscribers. The deleting player's id is logged but
            // not forwarded.
            EventBus.TriggerEvent<VRMeeting.Events.Whiteboard.WhiteboardSyncDeleteLineEvent>(new VRMeeting.Events.Whiteboard.WhiteboardSyncDeleteLineEvent(receivedMessage.boardId, receivedMessage.lineId));
        }

        //+++[1104] Whiteboard Clear Canvas
        public void SendWhiteboardClearCanvasRequestMessage(long boardId, bool isStart, bool isSucc)
        {
            // isStart and isSucc are relayed exactly as given, alongside boardId. This method
            // gives them no meaning of its own.
            VRMeetingMultiplayerWhiteboardClearCanvasMessage sendingMessage = new VRMeetingMultiplayerWhiteboardClearCanvasMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                                                                GetSendMessageSerialNum(), boardId, isStart, isSucc);

            // Code 1132 to ALL, so every participant gets the same clear-canvas message, including
            // the sender if ALL covers it.
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.ALL, 1132, SerializationHelper<VRMeetingMultiplayerWhiteboardClearCanvasMessage>.SerializeToBytes(sendingMessage));
            SendMessage(messageInfo);
        }
    }
}
