//using Unity.Collections;
 using UnityEngine;

 namespace VRMeeting.Multiplayer {
     public partial class VRMeetingMultiplayerManager : CommonComponent.Multiplayer.MultiplayerManager
     {

        #region Network Seat
        /// <summary>
        /// Reads the bytes back with the same payload type that SendOccupySeatMessage serialized.
        /// It then turns the result into a RemoteOccupySeatEvent for table code to act on.
        /// </summary>
        private void OnReceiveOccupySeatMessage(CommonComponent.MessageInfo messageInfo)
        {
            VRMeetingMultiplayerOccupySeatMessage data = CommonComponent.SerializationHelper<VRMeetingMultiplayerOccupySeatMessage>.DeserializeFromBytes(messageInfo.data);
            // serialNum is only written to the log here and is never compared. A duplicate or
            // out-of-order message is therefore still turned into an event.
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveOccupySeatMessage] Sender: " + data.senderPlayerId + ", serialNum: " + data.serialNum.ToString() + ", seatId: " + data.seatId.ToString() + ", requestUserId: " + data.requestUserId);
            
            // The event is built from requestUserId, not senderPlayerId, so the user who gets the
            // seat may differ from the player who sent the message.
            CommonComponent.EventBus.TriggerEvent<VRMeeting.Events.TableEvents.RemoteOccupySeatEvent>(new VRMeeting.Events.TableEvents.RemoteOccupySeatEvent(data.requestUserId, data.seatId));
        }

        /// <summary>
        /// Mirrors SendOccupySeatMessage for giving up a seat: same fields, code 1046, sent to
        /// others only. seatId is not range-checked, so any int, including a negative one, goes out
        /// unchanged.
        /// </summary>
        public void SendReleaseSeatMessage(int seatId, string requestUserId) {
            VRMeetingMultiplayerReleaseSeatMessage data = new VRMeetingMultiplayerReleaseSeatMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, this.GetSendMessageSerialNum(), seatId, requestUserId);
            Debug.Log("[VRMeetingMultiplayerManager][SendReleaseSeatMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + data.serialNum.ToString() + ", seatId: " + seatId.ToString() + ", requestUserId: " + requestUserId);

            // Both caller values go out as given, while the sender field always comes from the
            // local profile. This is why requestUserId can name a user other than the sender.
            CommonComponent.MessageInfo msgInfo = new CommonComponent.MessageInfo (CommonComponent.NetworkTargets.OTHERS, 1046, CommonComponent.SerializationHelper<VRMeetingMultiplayerReleaseSeatMessage> .SerializeToBytes(data), "");
            this.SendMessage(msgInfo);
        }
        
        /// <summary>
        /// Counterpart to SendReleaseSeatMessage. Like the occupy handler, it builds the event from
        /// requestUserId and seatId, and the sender id appears only in the log.
        /// </summary>
        private void OnReceiveReleaseSeatMessage(CommonComponent.MessageInfo messageInfo)
        {
            VRMeetingMultiplayerReleaseSeatMessage data = CommonComponent.SerializationHelper<VRMeetingMultiplayerReleaseSeatMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveReleaseSeatMessage] Sender: " + data.senderPlayerId + ", serialNum: " + data.serialNum.ToString() + ", seatId: " + data.seatId.ToString() + ", requestUserId: " + data.requestUserId);
            
            CommonComponent.EventBus.TriggerEvent<VRMeeting.Events.TableEvents.RemoteReleaseSeatEvent>(new VRMeeting.Events.TableEvents.RemoteReleaseSeatEvent(data.requestUserId, data.seatId));
        }
        #endregion


        #region Safezone
        /// <summary>
        /// Sends a safe-zone request to one player only. The payload carries just the sender id and
        /// a serial number, so the request itself has no parameters.
        /// </summary>
        public void SendRequestSafeZoneMessage(string targetUserId) {
            VRMeetingMultiplayerRequestSafeZoneMessage data = new VRMeetingMultiplayerRequestSafeZoneMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, this.GetSendMessageSerialNum());
            Debug.Log("[VRMeetingMultiplayerManager][SendRequestSafeZoneMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + data.serialNum.ToString());

            // SPECIFIC_PLAYER together with targetUserId limits delivery to that single player. A
            // null or empty targetUserId is passed on as it is, with no check here.
            CommonComponent.MessageInfo msgInfo = new CommonComponent.MessageInfo (CommonComponent.NetworkTargets.SPECIFIC_PLAYER, 1142, CommonComponent.SerializationHelper<VRMeetingMultiplayerRequestSafeZoneMessage> .SerializeToBytes(data), targetUserId);
            this.SendMessage(msgInfo);
        }

        /// <summary>
        /// The request arrives without data of its own. This handler exists to tell subscribers who
        /// asked.
        /// </summary>
        private void OnReceiveRequestSafeZoneMessage(CommonComponent.MessageInfo messageInfo)
        {
            VRMeetingMultiplayerRequestSafeZoneMessage data = CommonComponent.SerializationHelper<VRMeetingMultiplayerRequestSafeZoneMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveRequestSafeZoneMessage] Sender: " + data.senderPlayerId + ", serialNum: " + data.serialNum.ToString());
            
            // Only senderPlayerId reaches the event, so subscribers have no other way to know
            // which player made the request.
            CommonComponent.EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerRequestSafeZoneEvent>(new VRMeeting.Events.Multiplayer.VRMeetingMultiplayerRequestSafeZoneEvent(data.senderPlayerId));
        }

        /// <summary>
        /// Sends the local safe-zone flag and radius to all other players. The parameter
        /// isEnableSafeZone is stored in the payload field enabledSafeZone, which the receiver
        /// reads back. The float radius goes out as is, with no check for zero or negative values.
        /// </summary>
        public void SendSafeZoneMessage(bool isEnableSafeZone, float safeZoneRadius) {
            VRMeetingMultiplayerSafeZoneMessage data = new VRMeetingMultiplayerSafeZoneMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, this.GetSendMessageSerialNum(), isEnableSafeZone, safeZoneRadius);
            Debug.Log("[VRMeetingMultiplayerManager][SendSafeZoneMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + data.serialNum.ToString() + ", isEnableSafeZone: " + isEnableSafeZone.ToString() + ", safeZoneRadius: " + safeZoneRadius.ToString());

            // Code 1138 with OTHERS: every other client gets the state, even though the request
            // handler above was reached by a message sent to one player.
            CommonComponent.MessageInfo msgInfo = new CommonComponent.MessageInfo (CommonComponent.NetworkTargets.OTHERS, 1138, CommonComponent.SerializationHelper<VRMeetingMultiplayerSafeZoneMessage> .SerializeToBytes(data), "");
            this.SendMessage(msgInfo);
        }

        /// <summary>
        /// Unpacks the safe-zone state written by SendSafeZoneMessage, with the same field order:
        /// flag, then radius.
        /// </summary>
        private void OnReceiveSafeZoneMessage(CommonComponent.MessageInfo messageInfo)
        {
            VRMeetingMultiplayerSafeZoneMessage data = CommonComponent.SerializationHelper<VRMeetingMultiplayerSafeZoneMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveSafeZoneMessage] Sender: " + data.senderPlayerId + ", serialNum: " + data.serialNum.ToString() + ", isEnableSafeZone: " + data.enabledSafeZone.ToString() + ", safeZoneRadius: " + data.safeZoneRadius.ToString());
            
            // The sender id goes into the event, so a subscriber can tell whose safe zone changed.
            // Flag and radius are passed through unchanged, e.g. true and 1.5 arrive as true and
            // 1.5.
            CommonComponent.EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerSafeZoneEvent>(new VRMeeting.Events.Multiplayer.VRMeetingMultiplayerSafeZoneEvent(data.senderPlayerId, data.enabledSafeZone, data.safeZoneRadius));
        }
        #endregion

        #region Laserpen
        /// <summary>
        /// Sends to other players that the local player opened or closed the laser pen, and on
        /// which hand. Opening and closing both use code 1017 and differ only in the open flag.
        /// </summary>
        public void SendTriggerLaserPenMessage(bool open, CommonComponent.Hand handId) {
            VRMeetingMultiplayerTriggerLaserPenMessage data = new VRMeetingMultiplayerTriggerLaserPenMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, this.GetSendMessageSerialNum(), open, handId);
            Debug.Log("[VRMeetingMultiplayerManager][SendTriggerLaserPenMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + data.serialNum.ToString() + ", open: " + open.ToString() + ", handId: " + handId.ToString());

            CommonComponent.MessageInfo msgInfo = new CommonComponent.MessageInfo (CommonComponent.NetworkTargets.OTHERS, 1017, CommonComponent.SerializationHelper<VRMeetingMultiplayerTriggerLaserPenMessage> .SerializeToBytes(data), "");
            this.SendMessage(msgInfo);
        }

        /// <summary>
        /// Turns a laser-pen message back into an event with sender, flag and hand. Subscribers use
        /// these to find which remote player's pen changed.
        /// </summary>
        private void OnReceiveTriggerLaserPenMessage(CommonComponent.MessageInfo messageInfo)
        {
            VRMeetingMultiplayerTriggerLaserPenMessage data = CommonComponent.SerializationHelper<VRMeetingMultiplayerTriggerLaserPenMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveTriggerLaserPenMessage] Sender: " + data.senderPlayerId + ", serialNum: " + data.serialNum.ToString() + ", open: " + data.open.ToString() + ", handId: " + data.handId.ToString());
            
            // The open flag and hand go through unchanged, so a close on the same hand
            // (open=false) reaches subscribers in the same event type as an open.
            CommonComponent.EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerTriggerLaserPenEvent>(new VRMeeting.Events.Multiplayer.VRMeetingMultiplayerTriggerLaserPenEvent(data.senderPlayerId, data.open, data.handId));
        }
        
        /// <summary>
        /// Sends only a colour index, not a colour value, under code 1092. Both ends must index the
        /// same colour list. No bounds check happens here, so an out-of-range index reaches the
        /// receivers unchanged.
        /// </summary>
        public void SendChangeLaserPenColorMessage(int colorIndex) {
            VRMeetingMultiplayerChangeLaserPenColorMessage data = new VRMeetingMultiplayerChangeLaserPenColorMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, this.GetSendMessageSerialNum(), colorIndex);
            Debug.Log("[VRMeetingMultiplayerManager][SendChangeLaserPenColorMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + data.serialNum.ToString() + ", colorIndex: " + colorIndex.ToString());

            CommonComponent.MessageInfo msgInfo = new CommonComponent.MessageInfo (CommonComponent.NetworkTargets.OTHERS, 1092, CommonComponent.SerializationHelper<VRMeetingMultiplayerChangeLaserPenColorMessage> .SerializeToBytes(data), "");
            this.SendMessage(msgInfo);
        }

        private void OnReceiveChangeLaserPenColorMessage(CommonComponent.MessageInfo messageInfo)
        {
            VRMeetingMultiplayerChangeLaserPenColorMessage data = CommonComponent.SerializationHelper<VRMeetingMultiplayerChangeLaserPenColorMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveChangeLaserPenColorMessage] Sender: " + data.senderPlayerId + ", serialNum: " + data.serialNum.ToString() + ", colorIndex: " + data.colorIndex.ToString());
            
            // The sender id lets subscribers apply the index to that player's pen rather than the
            // local one.
            CommonComponent.EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerChangeLaserPenColorEvent>(new VRMeeting.Events.Multiplayer.VRMeetingMultiplayerChangeLaserPenColorEvent(data.senderPlayerId, data.colorIndex));
        }
        #endregion

        #region ScreenCapture
        /// <summary>
        /// Sends the screen-capture status under code 1019. A null or empty targetPlayerID goes to
        /// all other players; any other value goes to that one player. The payload is the same in
        /// both cases.
        /// </summary>
        public void SendTriggerScreenCaptureMessage(VRMeeting.ScreenCapture.NetworkView.ScreenCaptureStatus status, string targetPlayerID = null) {
            VRMeetingMultiplayerTriggerScreenCaptureMessage data = new VRMeetingMultiplayerTriggerScreenCaptureMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, this.GetSendMessageSerialNum(), status);
            // The log shows the status's IsSpawned, AssgignedHand, InitPosition and InitRotation.
            // The whole status object is what gets serialized.
            Debug.LogFormat("[VRMeetingMultiplayerManager][SendTriggerScreenCaptureMessage] Sender: {0}, serialNum: {1}, open: {2}, hand: {3}, local position: {4}, local rotation: {5}", VRMeetingDataManager.instance.UsersData.Me.Profile.Id, data.serialNum, data.status.IsSpawned, data.status.AssgignedHand, data.status.InitPosition, data.status.InitRotation);

            // IsNullOrEmpty means an empty string "" takes the broadcast branch, the same as null.
            if(string.IsNullOrEmpty(targetPlayerID))
            {
                CommonComponent.MessageInfo msgInfo = new CommonComponent.MessageInfo (CommonComponent.NetworkTargets.OTHERS, 1019, CommonComponent.SerializationHelper<VRMeetingMultiplayerTriggerScreenCaptureMessage> .SerializeToBytes(data), "");
                this.SendMessage(msgInfo);
            }
            else
            {
                // The message id stays 1019 in this branch. A single receiver therefore handles
                // both the broadcast and the one-player form.
                CommonComponent.MessageInfo msgInfo = new CommonComponent.MessageInfo (CommonComponent.NetworkTargets.SPECIFIC_PLAYER, 1019, CommonComponent.SerializationHelper<VRMeetingMultiplayerTriggerScreenCaptureMessage> .SerializeToBytes(data), targetPlayerID);
                this.SendMessage(msgInfo);
            }
        }

        /// <summary>
        /// Handles both forms of the screen-capture message alike, since the payload does not
        /// record whether it was broadcast or targeted.
        /// </summary>
        private void OnReceiveTriggerScreenCaptureMessage(CommonComponent.MessageInfo messageInfo) {
            VRMeetingMultiplayerTriggerScreenCaptureMessage data = CommonComponent.SerializationHelper<VRMeetingMultiplayerTriggerScreenCaptureMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.LogFormat("[VRMeetingMultiplayerManager][OnReceiveTriggerScreenCaptureMessage] Sender: {0}, serialNum: {1}, open: {2}, hand: {3}, local position: {4}, local rotation: {5}", data.senderPlayerId, data.serialNum, data.status.IsSpawned, data.status.AssgignedHand, data.status.InitPosition, data.status.InitRotation);
            
            // Passes the whole deserialized status object, not separate fields, to the event
            // together with the sender id.
            CommonComponent.EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerTriggerScreenCaptureEvent>(new VRMeeting.Events.Multiplayer.VRMeetingMultiplayerTriggerScreenCaptureEvent(data.senderPlayerId, data.status));
        }
        #endregion


        #region Annotation
        /// <summary>
        /// 若 inTargetPlayerID == null, 则发给全部对象
        /// 若 inTargetPlayerID != null，则仅发给该对象
        /// </summary>
        /// <param name="inStatus"></param>
        /// <param name="inTargetPlayerID"></param>
        public void SendTriggerGrabAnnotationMessage(VRMeeting.Annotation.NetworkView.AnnotationNetworkViewStatus inStatus, string inTargetPlayerID = null)
        {
            // Follows the same pattern as the screen-capture sender, with code 1047. The check
            // uses IsNullOrEmpty, so an empty inTargetPlayerID also sends to all others, not only
            // null.
            VRMeetingMultiplayerTriggerGrabAnnotationMessage data = new VRMeetingMultiplayerTriggerGrabAnnotationMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, this.GetSendMessageSerialNum(), inStatus);
            Debug.Log($"[VRMeetingMultiplayerManager][SendTriggerGrabAnnotationMessage] Sender: {VRMeetingDataManager.instance.UsersData.Me.Profile.Id}, serialNum: {data.serialNum}, open: {data.status.IsSpawned}, hand: {data.status.AssgignedHand}, local position: {data.status.InitPosition}, local rotation: {data.status.InitRotation}");

            if(string.IsNullOrEmpty(inTargetPlayerID))
            {
                CommonComponent.MessageInfo msgInfo = new CommonComponent.MessageInfo (CommonComponent.NetworkTargets.OTHERS, 1047, CommonComponent.SerializationHelper<VRMeetingMultiplayerTriggerGrabAnnotationMessage> .SerializeToBytes(data), "");
                this.SendMessage(msgInfo);
            }
            else
            {
                // Targeted form: same code and payload, delivered only to inTargetPlayerID.
                CommonComponent.MessageInfo msgInfo = new CommonComponent.MessageInfo (CommonComponent.NetworkTargets.SPECIFIC_PLAYER, 1047, CommonComponent.SerializationHelper<VRMeetingMultiplayerTriggerGrabAnnotationMessage> .SerializeToBytes(data), inTargetPlayerID);
                this.SendMessage(msgInfo);
            }
        }

        /// <summary>
        /// Receives either form of the annotation message and forwards the sender id with the full
        /// status object.
        /// </summary>
        private void OnReceiveTriggerGrabAnnotationMessage(CommonComponent.MessageInfo messageInfo) {
            VRMeetingMultiplayerTriggerGrabAnnotationMessage data = CommonComponent.SerializationHelper<VRMeetingMultiplayerTriggerGrabAnnotationMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log($"[VRMeetingMultiplayerManager][OnReceiveTriggerGrabAnnotationMessage] Sender: {data.senderPlayerId}, serialNum: {data.serialNum}, open: {data.status.IsSpawned}, hand: {data.status.AssgignedHand}, local position: {data.status.InitPosition}, local rotation: {data.status.InitRotation}");
            
            CommonComponent.EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerTriggerGrabAnnotationEvent>(new VRMeeting.Events.Multiplayer.VRMeetingMultiplayerTriggerGrabAnnotationEvent(data.senderPlayerId, data.status));
        }
        #endregion

        #region PPT_SlideShow

        #region Pic
        /// <summary>
        /// Shows a slide image to the others under code 1002 with file id, folder and page. It then
        /// updates the local presentation state, so the send and the state change always happen
        /// together.
        /// </summary>
        public void SendPlayPptSlideImageMessage(string fileId, string underFolder, int pageIndex)
        {
            VRMeetingMultiplayerPlayPptSlideImageMessage data = new VRMeetingMultiplayerPlayPptSlideImageMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, this.GetSendMessageSerialNum(), fileId, underFolder, pageIndex);
            Debug.Log("[VRMeetingMultiplayerManager][SendPlayPptSlideImageMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + data.serialNum.ToString() + ", file id: " + fileId + ", under folder : " + underFolder + ", page: " + pageIndex.ToString());

            CommonComponent.MessageInfo msgInfo = new CommonComponent.MessageInfo (CommonComponent.NetworkTargets.OTHERS, 1002, CommonComponent.SerializationHelper<VRMeetingMultiplayerPlayPptSlideImageMessage> .SerializeToBytes(data), "");
            this.SendMessage(msgInfo);

            // Runs after SendMessage. The saved file, folder and page are exactly the values just
            // sent, e.g. page 3 is saved as 3. The movie/RTSP and picture states are then cleared,
            // each with false.
            this.SaveCurrentPresentationState(fileId, underFolder, pageIndex);
            this.CleanCurrentMovieFileRtspState(false);
            this.CleanCurrentPicFileState(false);
        }

        /// <summary>
        /// Passes file id, folder and page index from the payload to the event unchanged, together
        /// with the sender id.
        /// </summary>
        private void OnReceivePlayPptSlideImageMessage(CommonComponent.MessageInfo messageInfo) {
            VRMeetingMultiplayerPlayPptSlideImageMessage data = CommonComponent.SerializationHelper<VRMeetingMultiplayerPlayPptSlideImageMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceivePlayPptSlideImageMessage] Sender: " + data.senderPlayerId + ", serialNum: " + data.serialNum.ToString() + ", file id: " + data.fileId + ", under folder:" + data.underFolder + ", page: " + data.pageIndex.ToString());
            
            CommonComponent.EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerPlayPptSlideImageEvent>(new VRMeeting.Events.Multiplayer.VRMeetingMultiplayerPlayPptSlideImageEvent(data.senderPlayerId, data.fileId, data.underFolder, data.pageIndex));
        }
        #endregion


        #region Rtsp
        /// <summary>
        /// Starts an RTSP-backed slide share. File, folder and stream URL go to the others under
        /// code 1011. The same three values are then saved as RTSP presentation state, and the
        /// movie and picture states are cleared, as in the image variant.
        /// </summary>
        public void SendPlayPptSlideRtspMessage(string inFile, string inUnderFolder, string inUrl)
        {
            VRMeetingMultiplayerPlayPptSlideRtspMessage data = new VRMeetingMultiplayerPlayPptSlideRtspMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, this.GetSendMessageSerialNum(), inFile, inUnderFolder, inUrl);
            Debug.Log("[VRMeetingMultiplayerManager][SendPlayPptSlideRtspMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + data.serialNum.ToString() + ", file id: " + inFile + ", under folder:" + inUnderFolder + ", url: " + inUrl);
            CommonComponent.MessageInfo msgInfo = new CommonComponent.MessageInfo (CommonComponent.NetworkTargets.OTHERS, 1011, CommonComponent.SerializationHelper<VRMeetingMultiplayerPlayPptSlideRtspMessage> .SerializeToBytes(data), "");
            this.SendMessage(msgInfo);

            // Saved only after the broadcast, so the local record always matches the values that
            // went out in the message.
            this.SaveCurrentPresentationRtspState(inFile, inUnderFolder, inUrl);
            this.CleanCurrentMovieFileRtspState(false);
            this.CleanCurrentPicFileState(false);
        }

        /// <summary>
        /// Forwards file id, folder and URL with the sender id. Nothing in this handler checks
        /// whether the URL is empty.
        /// </summary>
        private void OnReceivePlayPptSlideRtspMessage(CommonComponent.MessageInfo inMsgInfo) {
            VRMeetingMultiplayerPlayPptSlideRtspMessage data = CommonComponent.SerializationHelper<VRMeetingMultiplayerPlayPptSlideRtspMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceivePlayPptSlideRtspMessage] Sender: " + data.senderPlayerId + ", serialNum: " + data.serialNum.ToString() + ", file id: " + data.fileId + ", under folder:" + data.underFolder + ", url: " + data.url);
            
            CommonComponent.EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerPlayPptSlideRtspEvent>(new VRMeeting.Events.Multiplayer.VRMeetingMultiplayerPlayPptSlideRtspEvent(data.senderPlayerId, data.fileId, data.underFolder, data.url));
        }

        /// <summary>
        /// Sends a slide change for an RTSP share under code 1012, adding inPptIndex to the file,
        /// folder and URL. Unlike SendPlayPptSlideRtspMessage, it saves and clears no local state.
        /// The stored RTSP state therefore keeps the values from the last play call.
        /// </summary>
        public void SendChangePptSlideRtspMessage(string inFile, string inUnderFolder, string inUrl, int inPptIndex)
        {
            VRMeetingMultiplayerChangePptSlideRtspMessage data = new VRMeetingMultiplayerChangePptSlideRtspMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, this.GetSendMessageSerialNum(), inFile, inUnderFolder, inUrl, inPptIndex);
            Debug.Log("[VRMeetingMultiplayerManager][SendChangePptSlideRtspMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + data.serialNum.ToString() + ", file id: " + inFile + ", url: " + inUrl +
                ", under folder:" + inUnderFolder + ", index:" + inPptIndex.ToString());
            CommonComponent.MessageInfo msgInfo = new CommonComponent.MessageInfo (CommonComponent.NetworkTargets.OTHERS, 1012, CommonComponent.SerializationHelper<VRMeetingMultiplayerChangePptSlideRtspMessage> .SerializeToBytes(data), "");
            this.SendMessage(msgInfo);
        }

        private void OnReceiveChangePptSlideRtspMessage(CommonComponent.MessageInfo inMsgInfo)
        {
            // The payload field is pptIndex, and the event takes it as its last argument after
            // file id, folder and URL.
            VRMeetingMultiplayerChangePptSlideRtspMessage data = CommonComponent.SerializationHelper<VRMeetingMultiplayerChangePptSlideRtspMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][VRMeetingMultiplayerChangePptSlideRtspMessage] Sender: " + data.senderPlayerId + ", serialNum: " + data.serialNum.ToString() + ", file id: " + data.fileId + ", url: " + data.url + ", under folder:" + data.underFolder + ", index:" + data.pptIndex.ToString());
            
            CommonComponent.EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerChangePptSlideRtspEvent>(new VRMeeting.Events.Multiplayer.VRMeetingMultiplayerChangePptSlideRtspEvent(data.senderPlayerId, data.fileId, data.underFolder, data.url, data.pptIndex));
        }
        #endregion

        #region HLS
        /// <summary>
        /// Starts an HLS share. Only the filename goes out under code 1029. inPageIndex, default 1,
        /// is used only for the locally saved HLS state, so receivers get no page number from this
        /// message.
        /// </summary>
        public void SendPlayPptHlsMessage(string inFilename, int inPageIndex = 1)
        {
            VRMeetingMultiplayerPlayPptSlideHlsMessage data = new VRMeetingMultiplayerPlayPptSlideHlsMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, this.GetSendMessageSerialNum(), inFilename);
            Debug.Log("[VRMeetingMultiplayerManager][SendPlayPptHlsMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + data.serialNum.ToString() + ", filename: " + inFilename);
            CommonComponent.MessageInfo msgInfo = new CommonComponent.MessageInfo (CommonComponent.NetworkTargets.OTHERS, 1029, CommonComponent.SerializationHelper<VRMeetingMultiplayerPlayPptSlideHlsMessage> .SerializeToBytes(data), "");
            this.SendMessage(msgInfo);

            // With the default, a call with just a filename saves page 1, even though nothing
            // about pages was sent.
            this.SaveCurrentPresentationHlsState(inFilename, inPageIndex);
            this.CleanCurrentMovieFileRtspState(false);
            this.CleanCurrentPicFileState(false);
        }
        /// <summary>
        /// Screen-indexed variant under code 1113, adding screenIdx to the filename in the payload.
        /// Unlike SendPlayPptHlsMessage, it saves and clears no local presentation state.
        /// </summary>
        public void SendPlayPptHlsWithScreenIndexMessage(int screenIdx, string inFilename, int inPageIndex = 1)
        {
            VRMeetingMultiplayerPlayPptSlideHlsWithScreenIndexMessage data = new VRMeetingMultiplayerPlayPptSlideHlsWithScreenIndexMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, this.GetSendMessageSerialNum(), screenIdx, inFilename);
            Debug.Log("[VRMeetingMultiplayerManager][SendPlayPptHlsWithScreenIndexMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + data.serialNum.ToString() + ", filename: " + inFilename);
            CommonComponent.MessageInfo msgInfo = new CommonComponent.MessageInfo (CommonComponent.NetworkTargets.OTHERS, 1113, CommonComponent.SerializationHelper<VRMeetingMultiplayerPlayPptSlideHlsWithScreenIndexMessage> .SerializeToBytes(data), "");
            this.SendMessage(msgInfo);
        }

        /// <summary>
        /// Both HLS play handlers raise the same VRMeetingMultiplayerPlayPptSlideHlsEvent. This
        /// payload has no screen index, so it passes 0.
        /// </summary>
        private void OnReceivePlayPptSlideHlsMessage(CommonComponent.MessageInfo inMsgInfo) {
            VRMeetingMultiplayerPlayPptSlideHlsMessage data = CommonComponent.SerializationHelper<VRMeetingMultiplayerPlayPptSlideHlsMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceivePlayPptSlideHlsMessage] Sender: " + data.senderPlayerId + ", serialNum: " + data.serialNum.ToString() + ", file id: " + data.Filename);
            
            // Because of the fixed 0, a plain play message always addresses screen 0 on the
            // receiving side.
            CommonComponent.EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerPlayPptSlideHlsEvent>(new VRMeeting.Events.Multiplayer.VRMeetingMultiplayerPlayPptSlideHlsEvent(data.senderPlayerId, 0, data.Filename));
        }

        /// <summary>
        /// Takes screenIndex from the payload. For example, screen 2 on the sender raises the event
        /// with 2, where the plain variant would have raised it with 0.
        /// </summary>
        private void OnReceivePlayPptSlideHlsWithScreenIndexMessage(CommonComponent.MessageInfo inMsgInfo) {
            VRMeetingMultiplayerPlayPptSlideHlsWithScreenIndexMessage data = CommonComponent.SerializationHelper<VRMeetingMultiplayerPlayPptSlideHlsWithScreenIndexMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceivePlayPptSlideHlsWithScreenIndexMessage] Sender: " + data.senderPlayerId + ", serialNum: " + data.serialNum.ToString() + ", file id: " + data.Filename +
                ", screenIdx:" + data.screenIndex.ToString());
            
            CommonComponent.EventBus.TriggerEvent<VRMeeting.Events.Multiplayer.VRMeetingMultiplayerPlayPptSlideHlsEvent>(new VRMeeting.Events.Multiplayer.VRMeetingMultiplayerPlayPptSlideHlsEvent(data.senderPlayerId, data.screenIndex, data.Filename));
        }

        /// <summary>
        /// Copies pageIndex, playerSeekPosition and currentAndChangePageDuration out of the
        /// PptHlsData into the payload under code 1030. The data's screenIndex is not sent.
        /// </summary>
        public void SendPlayPptHlsPageIndexMessage(VRMeeting.Data.PptHlsData inPageIndexData)
        {
            VRMeetingMultiplayerPptHlsChangePageMessage data = new VRMeetingMultiplayerPptHlsChangePageMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, this.GetSendMessageSerialNum(), inPageIndexData.pageIndex, inPageIndexData.playerSeekPosition, inPageIndexData.currentAndChangePageDuration);
            Debug.Log("[VRMeetingMultiplayerManager][SendPlayPptHlsPageIndexMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + data.serialNum.ToString() + ", page index: " + inPageIndexData.pageIndex.ToString());
            CommonComponent.MessageInfo msgInfo = new CommonComponent.MessageInfo (CommonComponent.NetworkTargets.OTHERS, 1030, CommonComponent.SerializationHelper<VRMeetingMultiplayerPptHlsChangePageMessage> .SerializeToBytes(data), "");
            this.SendMessage(msgInfo);
        }

        /// <summary>
        /// Same as SendPlayPptHlsPageIndexMessage, but it also copies inPageIndexData.screenIndex
        /// into the payload, under code 1114.
        /// </summary>
        public void SendChangePptHlsPageIndexWithScreenIndexMessage(VRMeeting.Data.PptHlsData inPageIndexData)
        {
            VRMeetingMultiplayerPptHlsChangePageWithScreenIndexMessage data = new VRMeetingMultiplayerPptHlsChangePageWithScreenIndexMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, this.GetSendMessageSerialNum(), inPageIndexData.screenIndex,inPageIndexData.pageIndex, inPageIndexData.playerSeekPosition, inPageIndexData.currentAndChangePageDuration);
            Debug.Log("[VRMeetingMultiplayerManager][SendChangePptHlsPageIndexWithScreenIndexMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + data.serialNum.ToString() + ", page index: " + inPageIndexData.pageIndex.ToString());
            CommonComponent.MessageInfo msgInfo = new CommonComponent.MessageInfo (CommonComponent.NetworkTargets.OTHERS, 1114, CommonComponent.SerializationHelper<VRMeetingMultiplayerPptHlsChangePageWithScreenIndexMessage> .SerializeToBytes(data), "");
            this.SendMessage(msgInfo);
        }

        /// <summary>
        /// Raises the UI-level ChangePagePptHlsEvent rather than a multiplayer event, so the sender
        /// id is dropped after logging.
        /// </summary>
        private void OnReceiveChangePptSlideHlsMessage(CommonComponent.MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerPptHlsChangePageMessage data = CommonComponent.SerializationHelper<VRMeetingMultiplayerPptHlsChangePageMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveChangePptSlideHlsMessage] Sender: " + data.senderPlayerId + ", serialNum: " + data.serialNum.ToString() + ", page: " + data.PageIndex.ToString());
            
            // The screen index is fixed at 0 here. Seek position and duration pass through as
            // received.
            CommonComponent.EventBus.TriggerEvent<VRMeeting.Events.UI.ChangePagePptHlsEvent>(new VRMeeting.Events.UI.ChangePagePptHlsEvent(0, data.PageIndex, data.PlayerSeekPosition, data.CurrentAndChangePageDuration));
        }
        /// <summary>
        /// Raises the same UI event with the screen index from the payload. Plain and
        /// screen-indexed page changes therefore reach the same subscribers and differ only in that
        /// first argument.
        /// </summary>
        private void OnReceiveChangePptSlideHlsWithScreenIndexMessage(CommonComponent.MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerPptHlsChangePageWithScreenIndexMessage data = CommonComponent.SerializationHelper<VRMeetingMultiplayerPptHlsChangePageWithScreenIndexMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveChangePptSlideHlsWithScreenIndexMessage] Sender: " + data.senderPlayerId + ", serialNum: " + data.serialNum.ToString() + ", page: " + data.PageIndex.ToString()
            + ", screenIdx:" + data.screenIndex.ToString());
            
            CommonComponent.EventBus.TriggerEvent<VRMeeting.Events.UI.ChangePagePptHlsEvent>(new VRMeeting.Events.UI.ChangePagePptHlsEvent(data.screenIndex,data.PageIndex, data.PlayerSeekPosition, data.CurrentAndChangePageDuration));
        }

        /// <summary>
        /// The caller chooses the network targets, while the other senders here fix OTHERS or
        /// SPECIFIC_PLAYER. The payload holds only the sender id and a serial number.
        /// </summary>
        public void SendUnSharePptHlsMessage(CommonComponent.NetworkTargets networkTargets)
        {
            VRMeetingMultiplaterUnsharePptHlsMessage data = new VRMeetingMultiplaterUnsharePptHlsMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, this.GetSendMessageSerialNum());
            Debug.Log("[VRMeetingMultiplayerManager][SendUnSharePptHlsMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + data.serialNum.ToString());
            // The target id string is always empty here, whatever networkTargets the caller passes
            // in.
            CommonComponent.MessageInfo msgInfo = new CommonComponent.MessageInfo(networkTargets, 1031, CommonComponent.SerializationHelper<VRMeetingMultiplaterUnsharePptHlsMessage> .SerializeToBytes(data), "");
            this.SendMessage(msgInfo);
        }
        #endregion
        
        #endregion
    }
}
