/*
 * Turns local PDF sharing, scaled-viewer moves, 3D drawing, pen state and clock-card actions into
 * serialized network messages, and turns incoming ones back into EventBus events. Each sender
 * stamps its message with the local profile id and a fresh serial number from
 * GetSendMessageSerialNum, serializes it with SerializationHelper, and sends it to every other
 * player or to one player id. Each receive handler deserializes the bytes into the same message
 * type and raises an event. For 3D drawing, persistence goes through VrMeetingWebServiceHelper
 * requests, while the draw3DLastSyncUtcTime field records the time of the last applied data and is
 * used when data is fetched again.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonComponent.Multiplayer;
using CommonComponent;
using VRMeeting.Events.Multiplayer;
//using VRMeeting.Events.AudioTransport;
//using VRMeeting.Events.Transform;
//using VRMeeting.Events.Animation;
//using VRMeeting.Events.Finger;
//using VRMeeting.Events.Avatar;
//using VRMeeting.Events.Room;
//using VRMeeting.Events.Accessory;
using VRMeeting.Events;
//using VRMeeting.Events.AvatarReady;
//using VRMeeting.Events.BrowseImage;
using VRMeeting.Events.Clock;
//using VRMeeting.Events.Conference;
using VRMeeting.Events.Draw3D;
//using VRMeeting.Events.FirstPersonView;
using VRMeeting.Events.RoomDataEvents;
using VRMeeting.Session;
using VRMeeting;
//using VRMeeting.Events.Camera;
//using VRMeeting.Events.Control;
//using VRMeeting.Events.Draw2D;
//using VRMeeting.Events.Files;
//using VRMeeting.Events.HandTyping;
//using VRMeeting.Events.PenPen;
//using VRMeeting.Events.PenRay;
//using VRMeeting.Events.Tile;
//using VRMeeting.Events.Viewer;


namespace VRMeeting.Multiplayer
{
    public partial class VRMeetingMultiplayerManager : MultiplayerManager
    {
        //Pdf
        private void OnReceiveSharePdfMessage(MessageInfo messageInfo)
        {
            // The bytes must be read as the same message type the sender serialized; the type id
            // on the MessageInfo is what routes them to this handler.
            VRMeetingMultiplayerSharePdfMessage multiplayerMessage = SerializationHelper<VRMeetingMultiplayerSharePdfMessage>.DeserializeFromBytes(messageInfo.data);

            Debug.Log("[VRMeetingMultiplayerManager::OnReceiveSharePdfMessage] Sender: " + multiplayerMessage.senderPlayerId + ", serialNum: " + multiplayerMessage.serialNum.ToString());
            // This message carries no screen index, so it is raised as screen 0. That lets the
            // same VRMeetingMultiplayerSharePdfEvent serve both this message and the
            // screen-indexed one.
            EventBus.TriggerEvent(new VRMeetingMultiplayerSharePdfEvent(
                                        multiplayerMessage.senderPlayerId,
                                        0,
                                        multiplayerMessage.filename,
                                        multiplayerMessage.underFolder,
                                        multiplayerMessage.pageIndex,
                                        multiplayerMessage.moveX,
                                        multiplayerMessage.moveY,
                                        multiplayerMessage.scale,
                                        multiplayerMessage.blobUrl));
        }

        /// <summary>
        /// Sends the full view state, with file, folder, page, pan offsets, scale and blob URL, so
        /// a receiver can rebuild the shared page from this one message.
        /// </summary>
        public void SendSharePdfWithScreenIndexMessage(int inScreenIndex, string inFilename, string inUnderFolder, int inPageIndex, float inMoveX, float inMoveY, float inScale, string inBlobUrl)
        {
            // The sender id and serial number come first, as in every message built in this class.
            // The serial number is taken once and reused in the log line below.
            VRMeetingMultiplayerSharePdfWithScreenIndexMessage multiplayerMessage = new VRMeetingMultiplayerSharePdfWithScreenIndexMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum(),
                inScreenIndex,
                inFilename,
                inUnderFolder,
                inPageIndex,
                inMoveX,
                inMoveY,
                inScale,
                inBlobUrl);


            Debug.Log("[VRMeetingMultiplayerManager::SendSharePdfWithScreenIndexMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + multiplayerMessage.serialNum.ToString());

            // NetworkTargets.OTHERS means the sender does not get its own message back, so any
            // local display change has to be made by the caller.
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (int)VRMEETING_MESSAGE_TYPE.SHARE_PDF_WITH_SCREEN_INDEX, SerializationHelper<VRMeetingMultiplayerSharePdfWithScreenIndexMessage>.SerializeToBytes(multiplayerMessage));

            SendMessage(messageInfo);
        }

        /// <summary>
        /// Same event as the plain share handler, except that the screen index is taken from the
        /// message instead of being 0.
        /// </summary>
        void OnReceiveSharePdfWithScreenIndexMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerSharePdfWithScreenIndexMessage multiplayerMessage = SerializationHelper<VRMeetingMultiplayerSharePdfWithScreenIndexMessage>.DeserializeFromBytes(messageInfo.data);

            Debug.Log("[VRMeetingMultiplayerManager::OnReceiveSharePdfWithScreenIndexMessage] Sender: " + multiplayerMessage.senderPlayerId + ", serialNum: " + multiplayerMessage.serialNum.ToString());
            EventBus.TriggerEvent(new VRMeetingMultiplayerSharePdfEvent(
                                        multiplayerMessage.senderPlayerId,
                                        multiplayerMessage.screenIndex,
                                        multiplayerMessage.filename,
                                        multiplayerMessage.underFolder,
                                        multiplayerMessage.pageIndex,
                                        multiplayerMessage.moveX,
                                        multiplayerMessage.moveY,
                                        multiplayerMessage.scale,
                                        multiplayerMessage.blobUrl));
        }


        public void SendPdfPageMessage()
        {

        }

        void OnReceivePdfPageMessage(MessageInfo messageInfo)
        {


        }


        /// <summary>
        /// Sends only the sender id and a serial number. Receivers of this message type always
        /// treat it as screen 0.
        /// </summary>
        public void SendUnSharePdfMessage()
        {
            VRMeetingMultiplayerUnSharePdfMessage multiplayerMessage = new VRMeetingMultiplayerUnSharePdfMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum());




            Debug.Log("[VRMeetingMultiplayerManager::SendUnSharePdfMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + multiplayerMessage.serialNum.ToString());


            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (int)VRMEETING_MESSAGE_TYPE.UN_SHARE_PDF, SerializationHelper<VRMeetingMultiplayerUnSharePdfMessage>.SerializeToBytes(multiplayerMessage));

            SendMessage(messageInfo);
        }

        void OnReceiveUnSharePdfMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerUnSharePdfMessage multiplayerMessage = SerializationHelper<VRMeetingMultiplayerUnSharePdfMessage>.DeserializeFromBytes(messageInfo.data);

            Debug.Log("[VRMeetingMultiplayerManager::OnReceiveUnSharePdfMessage] Sender: " + multiplayerMessage.senderPlayerId + ", serialNum: " + multiplayerMessage.serialNum.ToString());
            // Screen 0 is fixed here, to match the plain share message.
            EventBus.TriggerEvent(new VRMeetingMultiplayerUnSharePdfEvent(multiplayerMessage.senderPlayerId, 0));
        }


        /// <summary>
        /// Counterpart of SendSharePdfWithScreenIndexMessage. The receiver raises the same unshare
        /// event, but with this screen index.
        /// </summary>
        public void SendUnSharePdfWithScreenIndexMessage(int inScreenIndex)
        {
            VRMeetingMultiplayerUnSharePdfWithScreenIndexMessage multiplayerMessage = new VRMeetingMultiplayerUnSharePdfWithScreenIndexMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum(),
                inScreenIndex);




            Debug.Log("[VRMeetingMultiplayerManager::SendUnSharePdfWithScreenIndexMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + multiplayerMessage.serialNum.ToString());


            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (int)VRMEETING_MESSAGE_TYPE.UN_SHARE_PDF_WITH_SCREEN_INDEX, SerializationHelper<VRMeetingMultiplayerUnSharePdfWithScreenIndexMessage>.SerializeToBytes(multiplayerMessage));

            SendMessage(messageInfo);
        }

        void OnReceiveUnSharePdfWithScreenIndexMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerUnSharePdfWithScreenIndexMessage multiplayerMessage = SerializationHelper<VRMeetingMultiplayerUnSharePdfWithScreenIndexMessage>.DeserializeFromBytes(messageInfo.data);

            Debug.Log("[VRMeetingMultiplayerManager::OnReceiveUnSharePdfWithScreenIndexMessage] Sender: " + multiplayerMessage.senderPlayerId + ", serialNum: " + multiplayerMessage.serialNum.ToString());
            EventBus.TriggerEvent(new VRMeetingMultiplayerUnSharePdfEvent(multiplayerMessage.senderPlayerId, multiplayerMessage.screenIndex));
        }






        //ScaledView
        public void SendScaledViewerChangeMessage(float inMoveX, float inMoveY, float inScale)
        {
            // Sends pan offsets and scale only. No file, page or screen index is included, so
            // receivers apply them to whatever viewer the event handlers pick.
            VRMeetingMultiplayerScaledViewerChangeMessage multiplayerMessage = new VRMeetingMultiplayerScaledViewerChangeMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum(),
                inMoveX,
                inMoveY,
                inScale);




            Debug.Log("[VRMeetingMultiplayerManager][SendScaledViewerChangeMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + multiplayerMessage.serialNum.ToString());


            // The viewer change goes to all other players. There is no single-player overload for
            // it.
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (int)VRMEETING_MESSAGE_TYPE.SCALED_VIEWER_CHANGE, SerializationHelper<VRMeetingMultiplayerScaledViewerChangeMessage>.SerializeToBytes(multiplayerMessage));

            SendMessage(messageInfo);
        }

        void OnReceiveScaledViewerChangeMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerScaledViewerChangeMessage multiplayerMessage = SerializationHelper<VRMeetingMultiplayerScaledViewerChangeMessage>.DeserializeFromBytes(messageInfo.data);

            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveScaledViewerChangeMessage] Sender: " + multiplayerMessage.senderPlayerId + ", serialNum: " + multiplayerMessage.serialNum.ToString());
            // The sender id is forwarded so handlers can tell whose viewer moved.
            EventBus.TriggerEvent(new VRMeetingMultiplayerScaledViewerChangeEvent(
                                        multiplayerMessage.senderPlayerId,
                                        multiplayerMessage.moveX,
                                        multiplayerMessage.moveY,
                                        multiplayerMessage.scale));
        }






        //Draw3D
        public void SendDraw3DMessage(string serializedData, CallbackDefs.StringDelegate errorHandler, bool isClear, bool isRedoing, string lineId)
        {
            // Routes a drawing change by flags. A non-clear change is saved to the server by line
            // id and broadcast to peers straight away. A clear is only sent to the server here;
            // peers are told later, in OnClearContentRoomDraw3DDataComplete.
            VrMeetingWebServiceHelper vrMeetingWebServiceHelper = new VrMeetingWebServiceHelper();


            // Both branches read roomId and token from CurrentFileRoomData, so a file room must be
            // set before this is called.
            if (!isClear)
            {
                // The line id lets the server store each stroke under its own key, so the same
                // request can later be matched by SendDraw3DDeleteMessage.
                VRMeeting.Session.UpdateContentRoomDataWithLineId multiplayerMessage = new VRMeeting.Session.UpdateContentRoomDataWithLineId();
                multiplayerMessage.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                multiplayerMessage.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                multiplayerMessage.lineId = lineId;
                multiplayerMessage.data = serializedData;



                // Both branches send the same request. Only the completion callback differs, so
                // the caller is told either MySetCompletedEvent or MyRedoCompletedEvent.
                if (!isRedoing)
                {
                    vrMeetingWebServiceHelper.SetContentRoomDraw3DDataRequest(multiplayerMessage, OnSetContentRoomDraw3DDataComplete, errorHandler);
                }
                else
                {
                    vrMeetingWebServiceHelper.SetContentRoomDraw3DDataRequest(multiplayerMessage, OnRedoContentRoomDraw3DDataComplete, errorHandler);
                }

                // The peer broadcast below does not wait for the server request above. Peers get
                // the data even if the server later reports an error through errorHandler.
                System.TimeSpan diff = System.DateTime.UtcNow - Draw3DGlobalSetting.unixTime;
                // Whole seconds since Draw3DGlobalSetting.unixTime. Convert.ToInt64 on a double
                // rounds to the nearest whole number, with halves going to the even number, so
                // 90.6 seconds gives 91 and 90.5 gives 90.
                ulong inUtcTime = (ulong)(System.Convert.ToInt64(diff.TotalSeconds));

                // Unlike the server request, the peer message carries the serialized data and the
                // time but no line id.
                VRMeetingMultiplayerDraw3DSetDataMessage multiplayerMessage2 = new VRMeetingMultiplayerDraw3DSetDataMessage(
                    VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                    GetSendMessageSerialNum(),
                    serializedData,
                    inUtcTime);

                // On receipt this becomes OnReceiveDraw3DSetMessage, which advances the receiver's
                // draw3DLastSyncUtcTime to inUtcTime.
                MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (int)VRMEETING_MESSAGE_TYPE.DRAW3D_SET_DATA, SerializationHelper<VRMeetingMultiplayerDraw3DSetDataMessage>.SerializeToBytes(multiplayerMessage2));
                SendMessage(messageInfo);
            }
            else
            {
                // A clear uses the plain room-data type without a line id, since it applies to the
                // whole room.
                VRMeeting.Session.UpdateContentRoomData multiplayerMessage = new VRMeeting.Session.UpdateContentRoomData();
                multiplayerMessage.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                multiplayerMessage.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                multiplayerMessage.data = serializedData;

                // Peers are only told about the clear when the clear completion callback runs. If
                // errorHandler runs instead, no clear message goes out.
                vrMeetingWebServiceHelper.ClearContentRoomDraw3DDataRequest(multiplayerMessage, OnClearContentRoomDraw3DDataComplete, errorHandler);
            }
        }

        /// <summary>
        /// Lightweight overload that only sends line data to peers. Nothing is saved to the server
        /// and no serial-time stamp is added. Receivers raise DrawingLineDataEvent.
        /// </summary>
        public void SendDraw3DMessage(string serializedData)
        {
            VRMeetingMultiplayerDraw3DLineDataMessage multiplayerMessage = new VRMeetingMultiplayerDraw3DLineDataMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum(),
                serializedData);


            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (int)VRMEETING_MESSAGE_TYPE.DRAW3D_LINE_DATA, SerializationHelper<VRMeetingMultiplayerDraw3DLineDataMessage>.SerializeToBytes(multiplayerMessage));

            SendMessage(messageInfo);
        }

        /// <summary>
        /// Passes the raw line data to drawing handlers without changing draw3DLastSyncUtcTime.
        /// </summary>
        void OnReceiveDraw3DLineMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerDraw3DLineDataMessage multiplayerMessage = SerializationHelper<VRMeetingMultiplayerDraw3DLineDataMessage>.DeserializeFromBytes(messageInfo.data);

            EventBus.TriggerEvent(new DrawingLineDataEvent(multiplayerMessage.lineData));
        }


        /// <summary>
        /// Completion of a first-time set request; the server's reply is passed on unchanged in
        /// MySetCompletedEvent.
        /// </summary>
        void OnSetContentRoomDraw3DDataComplete(RequestRoomDataEvent inData)
        {
            EventBus.TriggerEvent(new MySetCompletedEvent(inData));
        }

        /// <summary>
        /// Completion of a redo set request; same as the set completion except for the event type
        /// raised.
        /// </summary>
        void OnRedoContentRoomDraw3DDataComplete(RequestRoomDataEvent inData)
        {
            EventBus.TriggerEvent(new MyRedoCompletedEvent(inData));
        }

        /// <summary>
        /// Runs only after the server clear finishes. It then tells peers and local listeners, in
        /// that order.
        /// </summary>
        void OnClearContentRoomDraw3DDataComplete(RequestRoomDataEvent inData)
        {
            VRMeetingMultiplayerDraw3DClearDataMessage multiplayerMessage = new VRMeetingMultiplayerDraw3DClearDataMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum());


            // The clear message carries no data. Receivers reset their sync time and fetch again
            // from the server, so each peer rebuilds from what the server holds after the clear.
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (int)VRMEETING_MESSAGE_TYPE.DRAW3D_CLEAR_DATA, SerializationHelper<VRMeetingMultiplayerDraw3DClearDataMessage>.SerializeToBytes(multiplayerMessage));
            SendMessage(messageInfo);

            EventBus.TriggerEvent(new MyClearCompletedEvent());
        }

        /// <summary>
        /// Fetches saved drawing data for the current file room. The success and error callbacks
        /// raise GetDraw3DDataEvent and Draw3DErrorEvent.
        /// </summary>
        void GetDraw3DDataFromDatabase()
        {
            VrMeetingWebServiceHelper vrMeetingWebServiceHelper = new VrMeetingWebServiceHelper();


            VRMeeting.Session.RetrieveContentRoomWithTimeData retrieveContentRoomWithTimeData = new VRMeeting.Session.RetrieveContentRoomWithTimeData();
            retrieveContentRoomWithTimeData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            retrieveContentRoomWithTimeData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            // Sends the time of the last applied data, so the request names how far this client
            // has already synced. It is 0 straight after a clear.
            retrieveContentRoomWithTimeData.utcTime = draw3DLastSyncUtcTime;


            vrMeetingWebServiceHelper.GetContentRoomDraw3DDataRequest(retrieveContentRoomWithTimeData, OnReceiveDraw3DData, OnReceiveDraw3DError);
        }

        /// <summary>
        /// Handles a peer's set broadcast as if it were a server reply, so peer data and fetched
        /// data reach listeners through one path.
        /// </summary>
        void OnReceiveDraw3DSetMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerDraw3DSetDataMessage multiplayerMessage = SerializationHelper<VRMeetingMultiplayerDraw3DSetDataMessage>.DeserializeFromBytes(messageInfo.data);

            // The wrapped event is marked true, with an empty string and 0 in the remaining slots,
            // and its utcTime is the sender's timestamp.
            RequestRoomDataEvent inData = new RequestRoomDataEvent(true, multiplayerMessage.inData, "", multiplayerMessage.utcTime, 0);
            OnReceiveDraw3DData(inData);
        }


        /// <summary>
        /// The order matters. The sync time is reset first so that the fetch below asks from time
        /// 0, and local data is cleared before fetched data can arrive.
        /// </summary>
        void OnReceiveDraw3DClearMessage(MessageInfo messageInfo)
        {
            draw3DLastSyncUtcTime = 0;
            EventBus.TriggerEvent(new ClearDraw3DDataEvent());
            GetDraw3DDataFromDatabase();
        }



        /// <summary>
        /// Shared sink for server replies and peer set messages. It records the data's time and
        /// then raises the event.
        /// </summary>
        void OnReceiveDraw3DData(RequestRoomDataEvent inData)
        {
            // Each call overwrites the stored time with the latest event's value. A later event
            // with an older time moves it backward.
            draw3DLastSyncUtcTime = inData.utcTime;
            EventBus.TriggerEvent(new GetDraw3DDataEvent(inData));
        }

        /// <summary>
        /// Forwards the web service error text unchanged.
        /// </summary>
        void OnReceiveDraw3DError(string errorLog)
        {
            EventBus.TriggerEvent(new Draw3DErrorEvent(errorLog));
        }


        /// <summary>
        /// Deletes a stroke by line id. The server request and the peer broadcast both start in
        /// this call; the broadcast does not wait for the server reply.
        /// </summary>
        public void SendDraw3DDeleteMessage(string lineId, CallbackDefs.StringDelegate errorHandler)
        {
            VrMeetingWebServiceHelper vrMeetingWebServiceHelper = new VrMeetingWebServiceHelper();

            VRMeeting.Session.UpdateContentRoomDataWithLineId multiplayerMessage = new VRMeeting.Session.UpdateContentRoomDataWithLineId();
            multiplayerMessage.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            multiplayerMessage.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            // Both data and lineId are set to the line id; the request carries no drawing data.
            multiplayerMessage.data = lineId;
            multiplayerMessage.lineId = lineId;

            // Failures are reported only through errorHandler. The peer broadcast below still goes
            // out.
            vrMeetingWebServiceHelper.DeleteContentRoomDraw3DDataRequest(multiplayerMessage, OnDeleteContentRoomDraw3DDataComplete, errorHandler);



            // Called right away rather than from the server callback. Peers and local listeners
            // see the delete even while the server request is still pending.
            OnDeleteContentRoomDraw3DDataCompleteLocalVersion(lineId);
        }

        /// <summary>
        /// The server-side delete completion only logs. All user-visible effects come from the
        /// local version.
        /// </summary>
        void OnDeleteContentRoomDraw3DDataComplete(RequestRoomDataEvent inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnDeleteContentRoomDraw3DDataComplete]");
        }

        /// <summary>
        /// Broadcasts the delete to other players and then raises MyDeleteCompletedEvent locally
        /// with the same line id.
        /// </summary>
        void OnDeleteContentRoomDraw3DDataCompleteLocalVersion(string lineId)
        {
            VRMeetingMultiplayerDraw3DDeleteDataMessage multiplayerMessage = new VRMeetingMultiplayerDraw3DDeleteDataMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum(),
                lineId);
            multiplayerMessage.lineId = lineId;



            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (int)VRMEETING_MESSAGE_TYPE.DRAW3D_DELETE_DATA, SerializationHelper<VRMeetingMultiplayerDraw3DDeleteDataMessage>.SerializeToBytes(multiplayerMessage));

            SendMessage(messageInfo);



            // The local event fires after SendMessage, whatever the server outcome.
            EventBus.TriggerEvent(new MyDeleteCompletedEvent(lineId));
        }

        /// <summary>
        /// Raises DeleteDraw3DDataEvent with the line id taken from the message.
        /// </summary>
        void OnReceiveDraw3DDeleteMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerDraw3DDeleteDataMessage multiplayerMessage = SerializationHelper<VRMeetingMultiplayerDraw3DDeleteDataMessage>.DeserializeFromBytes(messageInfo.data);

            EventBus.TriggerEvent(new DeleteDraw3DDataEvent(multiplayerMessage.lineId));
        }


        /// <summary>
        /// Asks all other players for the line ids they have erased locally. Replies come back one
        /// by one through SendDraw3DLocalErasedRespondMessage.
        /// </summary>
        public void SendDraw3DLocalErasedRequestMessage()
        {
            VRMeetingMultiplayerDraw3DLocalErasedRequestMessage multiplayerMessage = new VRMeetingMultiplayerDraw3DLocalErasedRequestMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum());




            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (int)VRMEETING_MESSAGE_TYPE.DRAW3D_LOCAL_ERASED_REQUEST, SerializationHelper<VRMeetingMultiplayerDraw3DLocalErasedRequestMessage>.SerializeToBytes(multiplayerMessage));

            SendMessage(messageInfo);
        }

        /// <summary>
        /// The sender id travels in RequestErasedLineEvent, so a responder can pass it as playerId
        /// when replying.
        /// </summary>
        void OnReceiveDraw3DLocalErasedRequestMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerDraw3DLocalErasedRequestMessage multiplayerMessage = SerializationHelper<VRMeetingMultiplayerDraw3DLocalErasedRequestMessage>.DeserializeFromBytes(messageInfo.data);

            EventBus.TriggerEvent(new RequestErasedLineEvent(multiplayerMessage.senderPlayerId));
        }


        /// <summary>
        /// Replies to a single requester with erased line ids packed into one string. The
        /// dictionary values are not sent.
        /// </summary>
        public void SendDraw3DLocalErasedRespondMessage(string playerId, Dictionary<string, int> erasedLineIds)
        {
            VRMeetingMultiplayerDraw3DLocalErasedRespondMessage multiplayerMessage = new VRMeetingMultiplayerDraw3DLocalErasedRespondMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum());

            // Starts from an empty string, so an empty dictionary, or one holding only empty keys,
            // sends an empty lineIds.
            multiplayerMessage.lineIds = "";

            // Dictionary enumeration order is not defined, so the order of ids in the string is
            // not defined either.
            foreach (KeyValuePair<string, int> item in erasedLineIds)
            {
                // Empty keys are skipped. Keys "a", "" and "b" give "a b ", with a trailing space
                // after every id.
                if (!string.IsNullOrEmpty(item.Key))
                {
                    multiplayerMessage.lineIds += item.Key + " ";
                }
            }



            // SPECIFIC_PLAYER with playerId as the last argument delivers the reply only to the
            // requesting player.
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, (int)VRMEETING_MESSAGE_TYPE.DRAW3D_LOCAL_ERASED_RESPOND, SerializationHelper<VRMeetingMultiplayerDraw3DLocalErasedRespondMessage>.SerializeToBytes(multiplayerMessage), playerId);

            SendMessage(messageInfo);
        }

        /// <summary>
        /// Passes the space-separated id string on as it arrived; splitting it is up to the
        /// RespondErasedLineEvent handlers.
        /// </summary>
        void OnReceiveDraw3DLocalErasedRespondMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerDraw3DLocalErasedRespondMessage multiplayerMessage = SerializationHelper<VRMeetingMultiplayerDraw3DLocalErasedRespondMessage>.DeserializeFromBytes(messageInfo.data);

            EventBus.TriggerEvent(new RespondErasedLineEvent(multiplayerMessage.lineIds));
        }






        /// <summary>
        /// Broadcasts this player's pen and eraser state to all other players.
        /// </summary>
        public void SendDraw3DPenMessage(bool isPenOpened, Color penColor, bool isEraserOpened, CommonComponent.Hand activedHand)
        {
            VRMeetingMultiplayerDraw3DPenMessage multiplayerMessage = new VRMeetingMultiplayerDraw3DPenMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum());

            multiplayerMessage.isPenOpened = isPenOpened;
            multiplayerMessage.isEraserOpened = isEraserOpened;

            // Color is sent as four separate floats, because the message stores plain fields
            // instead of a Unity Color.
            multiplayerMessage.penColorR = penColor.r;
            multiplayerMessage.penColorG = penColor.g;
            multiplayerMessage.penColorB = penColor.b;
            multiplayerMessage.penColorA = penColor.a;

            // The hand enum is sent as its int value; receivers pass that int on unchanged.
            multiplayerMessage.activedHand = (int)activedHand;



            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (int)VRMEETING_MESSAGE_TYPE.DRAW3D_PEN, SerializationHelper<VRMeetingMultiplayerDraw3DPenMessage>.SerializeToBytes(multiplayerMessage));

            SendMessage(messageInfo);
        }

        /// <summary>
        /// Same payload as the broadcast overload, but sent only to playerId, so one player can be
        /// told the current pen state, for example after a pen request.
        /// </summary>
        public void SendDraw3DPenMessage(bool isPenOpened, Color penColor, bool isEraserOpened, CommonComponent.Hand activedHand, string playerId)
        {
            VRMeetingMultiplayerDraw3DPenMessage multiplayerMessage = new VRMeetingMultiplayerDraw3DPenMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum());

            multiplayerMessage.isPenOpened = isPenOpened;
            multiplayerMessage.isEraserOpened = isEraserOpened;

            multiplayerMessage.penColorR = penColor.r;
            multiplayerMessage.penColorG = penColor.g;
            multiplayerMessage.penColorB = penColor.b;
            multiplayerMessage.penColorA = penColor.a;

            multiplayerMessage.activedHand = (int)activedHand;


            // Only this line differs from the broadcast overload: the target is SPECIFIC_PLAYER
            // and playerId is added.
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, (int)VRMEETING_MESSAGE_TYPE.DRAW3D_PEN, SerializationHelper<VRMeetingMultiplayerDraw3DPenMessage>.SerializeToBytes(multiplayerMessage), playerId);

            SendMessage(messageInfo);
        }



        /// <summary>
        /// Asks all other players for their pen state. Receivers raise RequestDrawingPenEvent with
        /// this sender's id.
        /// </summary>
        public void SendDraw3DPenRequestMessage()
        {
            VRMeetingMultiplayerDraw3DPenRequestMessage multiplayerMessage = new VRMeetingMultiplayerDraw3DPenRequestMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum());


            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (int)VRMEETING_MESSAGE_TYPE.DRAW3D_PEN_REQUEST, SerializationHelper<VRMeetingMultiplayerDraw3DPenRequestMessage>.SerializeToBytes(multiplayerMessage));

            SendMessage(messageInfo);
        }

        /// <summary>
        /// Rebuilds the Color from the four floats and raises OtherDrawingPenEvent, tagged with the
        /// sender's id.
        /// </summary>
        void OnReceiveDraw3DPenMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerDraw3DPenMessage multiplayerMessage = SerializationHelper<VRMeetingMultiplayerDraw3DPenMessage>.DeserializeFromBytes(messageInfo.data);

            // Color.black is only a starting value. All four channels, alpha included, are
            // overwritten from the message.
            Color penColor = Color.black;
            penColor.r = multiplayerMessage.penColorR;
            penColor.g = multiplayerMessage.penColorG;
            penColor.b = multiplayerMessage.penColorB;
            penColor.a = multiplayerMessage.penColorA;

            EventBus.TriggerEvent(new OtherDrawingPenEvent(multiplayerMessage.senderPlayerId, multiplayerMessage.isPenOpened, penColor, multiplayerMessage.isEraserOpened, multiplayerMessage.activedHand));
        }

        /// <summary>
        /// Raises RequestDrawingPenEvent with the requester's id, which a responder can pass to the
        /// single-player pen overload.
        /// </summary>
        void OnReceiveDraw3DPenRequestMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerDraw3DPenRequestMessage multiplayerMessage = SerializationHelper<VRMeetingMultiplayerDraw3DPenRequestMessage>.DeserializeFromBytes(messageInfo.data);

            EventBus.TriggerEvent(new RequestDrawingPenEvent(multiplayerMessage.senderPlayerId));
        }






        //Clock
        public void SendClockCardRequestMessage()
        {
            // Clock requests go to all other players. Receivers raise RequestClockCardEvent with
            // this player's id.
            VRMeetingMultiplayerClockCardRequestMessage multiplayerMessage = new VRMeetingMultiplayerClockCardRequestMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum());


            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (int)VRMEETING_MESSAGE_TYPE.CLOCK_CARD_REQUEST, SerializationHelper<VRMeetingMultiplayerClockCardRequestMessage>.SerializeToBytes(multiplayerMessage));

            SendMessage(messageInfo);
        }

        /// <summary>
        /// Same request sent only to sendToPlayerId.
        /// </summary>
        public void SendClockCardRequestMessage(string sendToPlayerId)
        {
            VRMeetingMultiplayerClockCardRequestMessage multiplayerMessage = new VRMeetingMultiplayerClockCardRequestMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum());


            MessageInfo messageInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, (int)VRMEETING_MESSAGE_TYPE.CLOCK_CARD_REQUEST, SerializationHelper<VRMeetingMultiplayerClockCardRequestMessage>.SerializeToBytes(multiplayerMessage), sendToPlayerId);

            SendMessage(messageInfo);
        }


        /// <summary>
        /// Raises RequestClockCardEvent with the requester's id, which can be passed to the
        /// single-player respond overloads.
        /// </summary>
        private void OnReceiveClockCardRequestMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerClockCardRequestMessage multiplayerMessage = SerializationHelper<VRMeetingMultiplayerClockCardRequestMessage>.DeserializeFromBytes(messageInfo.data);

            EventBus.TriggerEvent(new RequestClockCardEvent(multiplayerMessage.senderPlayerId));
        }


        /// <summary>
        /// Broadcasts this player's clock card: a country name, a UTC offset as an int, and whether
        /// time info is shown.
        /// </summary>
        public void SendClockCardRespondMessage(string countryName, int utcOffset, bool showTimeInfo)
        {
            VRMeetingMultiplayerClockCardRespondMessage multiplayerMessage = new VRMeetingMultiplayerClockCardRespondMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum());

            multiplayerMessage.countryName = countryName;
            multiplayerMessage.utcOffset = utcOffset;
            multiplayerMessage.showTimeInfo = showTimeInfo;


            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (int)VRMEETING_MESSAGE_TYPE.CLOCK_CARD_RESPOND, SerializationHelper<VRMeetingMultiplayerClockCardRespondMessage>.SerializeToBytes(multiplayerMessage));

            SendMessage(messageInfo);
        }

        /// <summary>
        /// Same clock payload as the broadcast overload, sent only to sendToPlayerId.
        /// </summary>
        public void SendClockCardRespondMessage(string sendToPlayerId, string countryName, int utcOffset, bool showTimeInfo)
        {
            VRMeetingMultiplayerClockCardRespondMessage multiplayerMessage = new VRMeetingMultiplayerClockCardRespondMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum());


            multiplayerMessage.countryName = countryName;
            multiplayerMessage.utcOffset = utcOffset;
            multiplayerMessage.showTimeInfo = showTimeInfo;


            MessageInfo messageInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, (int)VRMEETING_MESSAGE_TYPE.CLOCK_CARD_RESPOND, SerializationHelper<VRMeetingMultiplayerClockCardRespondMessage>.SerializeToBytes(multiplayerMessage), sendToPlayerId);

            SendMessage(messageInfo);
        }

        /// <summary>
        /// Raises RespondClockCardEvent with the sender id and the three clock fields, unchanged.
        /// </summary>
        private void OnReceiveClockCardRespondMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerClockCardRespondMessage multiplayerMessage = SerializationHelper<VRMeetingMultiplayerClockCardRespondMessage>.DeserializeFromBytes(messageInfo.data);

            EventBus.TriggerEvent(new RespondClockCardEvent(multiplayerMessage.senderPlayerId, multiplayerMessage.countryName, multiplayerMessage.utcOffset, multiplayerMessage.showTimeInfo));
        }

        /// <summary>
        /// Like the clock respond message, with longitude and latitude added; it is sent under its
        /// own message type and raises its own event.
        /// </summary>
        public void SendWorldMapClockCardRespondMessage(string countryName, int utcOffset, float longitude, float latitude, bool showTimeInfo)
        {
            VRMeetingMultiplayerWorldMapClockCardRespondMessage multiplayerMessage = new VRMeetingMultiplayerWorldMapClockCardRespondMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum());

            multiplayerMessage.countryName = countryName;
            multiplayerMessage.utcOffset = utcOffset;
            multiplayerMessage.longitude = longitude;
            multiplayerMessage.latitude = latitude;
            multiplayerMessage.showTimeInfo = showTimeInfo;


            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (int)VRMEETING_MESSAGE_TYPE.WORLD_MAP_CLOCK_CARD_RESPOND, SerializationHelper<VRMeetingMultiplayerWorldMapClockCardRespondMessage>.SerializeToBytes(multiplayerMessage));

            SendMessage(messageInfo);
        }
        
        /// <summary>
        /// Single-player version of the world-map clock response. The fields are set in the same
        /// order as the broadcast overload.
        /// </summary>
        public void SendWorldMapClockCardRespondMessage(string sendToPlayerId, string countryName, int utcOffset, float longitude, float latitude, bool showTimeInfo)
        {
            VRMeetingMultiplayerWorldMapClockCardRespondMessage multiplayerMessage = new VRMeetingMultiplayerWorldMapClockCardRespondMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum());


            multiplayerMessage.countryName = countryName;
            multiplayerMessage.utcOffset = utcOffset;
            multiplayerMessage.longitude = longitude;
            multiplayerMessage.latitude = latitude;
            multiplayerMessage.showTimeInfo = showTimeInfo;


            MessageInfo messageInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, (int)VRMEETING_MESSAGE_TYPE.WORLD_MAP_CLOCK_CARD_RESPOND, SerializationHelper<VRMeetingMultiplayerWorldMapClockCardRespondMessage>.SerializeToBytes(multiplayerMessage), sendToPlayerId);

            SendMessage(messageInfo);
        }

        /// <summary>
        /// Raises RespondWorldMapClockCardEvent with the sender id, the clock fields and the
        /// coordinates.
        /// </summary>
        private void OnReceiveWorldMapClockCardRespondMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerWorldMapClockCardRespondMessage multiplayerMessage = SerializationHelper<VRMeetingMultiplayerWorldMapClockCardRespondMessage>.DeserializeFromBytes(messageInfo.data);

            EventBus.TriggerEvent(new RespondWorldMapClockCardEvent(multiplayerMessage.senderPlayerId, multiplayerMessage.countryName, multiplayerMessage.utcOffset, multiplayerMessage.longitude, multiplayerMessage.latitude, multiplayerMessage.showTimeInfo));
        }

        /// <summary>
        /// The remove message itself carries only this player's id and a serial number. Its target
        /// is NetworkTargets.OTHERS.
        /// </summary>
        public void SendClockCardRemoveMessage(string removedPlayerId)
        {
            VRMeetingMultiplayerClockCardRemoveMessage multiplayerMessage = new VRMeetingMultiplayerClockCardRemoveMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                GetSendMessageSerialNum());


            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (int)VRMEETING_MESSAGE_TYPE.CLOCK_CARD_REMOVE, SerializationHelper<VRMeetingMultiplayerClockCardRemoveMessage>.SerializeToBytes(multiplayerMessage), removedPlayerId);

            SendMessage(messageInfo);
        }
    }
}
