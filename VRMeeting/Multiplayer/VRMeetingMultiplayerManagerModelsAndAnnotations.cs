/*
 * Relays meeting actions between participants: pictures on numbered screens, opening and closing
 * 3D models, status requests, public notes, and annotation drag, scale, delete and upload steps.
 * Each Send method builds a message holding the local profile id and a serial number from
 * GetSendMessageSerialNum. It serializes the message with SerializationHelper into a MessageInfo
 * tagged with a VRMeetingMessageTypes value and passes it to SendMessage. Each OnReceive method
 * decodes the same message class from MessageInfo.data and republishes its fields as an EventBus
 * event, so scene code reacts to events rather than to this class. Picture and model calls also
 * persist shared state, and closing a model posts a removal request to the web service after the
 * message goes out. A sender and its receiver must agree on the message class, because the payload
 * bytes are decoded by the generic type alone.
 */
using System.Collections.Generic;

using UnityEngine;

using CommonComponent;
using CommonComponent.Multiplayer;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.UI;

namespace VRMeeting.Multiplayer
{
    public partial class VRMeetingMultiplayerManager : MultiplayerManager
    {
        /// <summary>
        /// Flattens the blob info into two parallel arrays, sends them with the file, folder,
        /// screen index and CDN URL to the other participants, and then stores the picture as the
        /// current state for that screen.
        /// </summary>
        public void SendPlayPicFileWithScreenIndexMessage(int inScreenIndex, string inFile, string inUnderFolder, FileOpUiEvents.FileBlobInfoData inBlobInfoData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][SendPlayPicFileWithScreenIndexMessage] inScreenIndex : " + inScreenIndex);
            // keys and urls stay index-aligned: entry i of keys is blob i's location and entry i
            // of urls is its url. For example, two blob entries give keys [locA, locB] and urls
            // [urlA, urlB], and receivers pair them by position.
            List<string> keys = new List<string>();
            List<string> urls = new List<string>();

            // With null blob info nothing is added and nothing is logged, so the message still
            // goes out with two empty arrays.
            if (inBlobInfoData != null)
            {
                if (inBlobInfoData.blobServiceURL != null)
                {
                    for (int i = 0; i < inBlobInfoData.blobServiceURL.Length; i++)
                    {
                        keys.Add(inBlobInfoData.blobServiceURL[i].location);
                        urls.Add(inBlobInfoData.blobServiceURL[i].url);
                        Debug.Log("[VRMeetingMultiplayerManager][SendPlayPicFileWithScreenIndexMessage] Try to send, key : " + inBlobInfoData.blobServiceURL[i].location + " , url : " + inBlobInfoData.blobServiceURL[i].url);
                    }
                }
                else
                {
                    // Only blob info that exists but has a null URL array reaches this warning;
                    // the message is still sent with empty arrays and whatever cdnServiceURL
                    // holds.
                    Debug.LogWarning("[VRMeetingMultiplayerManager][SendPlayPicFileWithScreenIndexMessage] Blob data is null");
                }
            }

            // The CDN URL is null, not an empty string, when no blob info was passed; receivers of
            // this message type pass it on unchanged.
            string cdnUrl = inBlobInfoData != null ? inBlobInfoData.cdnServiceURL : null;
            // The serial number is taken once here, and the log below reads it back from the
            // message, so the logged value matches the one sent.
            VRMeetingMultiplayerPlayPictureFileWithScreenIndexMessage logMessage = new VRMeetingMultiplayerPlayPictureFileWithScreenIndexMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inFile, inUnderFolder, keys.ToArray(), urls.ToArray(), inScreenIndex, cdnUrl);
            Debug.Log("[VRMeetingMultiplayerManager][SendPlayPicFileWithScreenIndexMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + logMessage.serialNum
                + ", file id: " + inFile + ", under folder:" + inUnderFolder);

            // This picture message is always addressed to NetworkTargets.OTHERS, while the model
            // close below lets the caller pick the targets.
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (short)VRMeetingMessageTypes.PLAY_PIC_WITH_SCREEN_INDEX,
                SerializationHelper<VRMeetingMultiplayerPlayPictureFileWithScreenIndexMessage>.SerializeToBytes(logMessage));
            SendMessage(messageInfo);

            // State is saved only after the send. It receives the original blob info object, which
            // may be null, rather than the flattened arrays.
            SaveCurrentPicStateWithScreenIndex(inScreenIndex, inFile, inUnderFolder, inBlobInfoData);
        }       

        /// <summary>
        /// Handles the picture message type that has no screen index field. It raises the same
        /// event as the screen-index variant, so listeners need only one handler for both.
        /// </summary>
        void OnReceivePlayPicFileMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerPlayPictureFileMessage logMessage = SerializationHelper<VRMeetingMultiplayerPlayPictureFileMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceivePlayPicFileMessage] Sender: " + logMessage.senderPlayerId
                + ", serialNum: " + logMessage.serialNum
                + ", file id: " + logMessage.fileId
                + ", under folder: " + logMessage.underFolder);

            // Screen index 0 and an empty CDN string fill the fields this message type does not
            // carry, so its pictures always land on screen 0.
            EventBus.TriggerEvent(new VRMeetingMultiplayerPlayPicFileEvent(0, logMessage.senderPlayerId, logMessage.fileId, logMessage.underFolder, logMessage.areaKeys, logMessage.urls, ""));
        }

        /// <summary>
        /// Decodes the screen-index picture message and forwards its screen index, keys, urls and
        /// CDN URL. The CDN URL may be null when the sender had no blob info, unlike the empty
        /// string used by the handler above.
        /// </summary>
        void OnReceivePlayPicFileWithScreenIndexMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerPlayPictureFileWithScreenIndexMessage logMessage = SerializationHelper<VRMeetingMultiplayerPlayPictureFileWithScreenIndexMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceivePlayPicFileWithScreenIndexMessage] Sender: " + logMessage.senderPlayerId
                + ", serialNum: " + logMessage.serialNum
                + ", file id: " + logMessage.fileId
                + ", under folder: " + logMessage.underFolder
                + ", screen index : " + logMessage.screenIndex);

            EventBus.TriggerEvent(new VRMeetingMultiplayerPlayPicFileEvent(logMessage.screenIndex, logMessage.senderPlayerId, logMessage.fileId, logMessage.underFolder, logMessage.areaKeys, logMessage.urls, logMessage.cdnUrl));
        }

        /// <summary>
        /// Records the model through SaveCurrent3DModelState with the caller's objectName and false
        /// as the fourth argument. No MessageInfo is built in this method.
        /// </summary>
        public void SendPlay3DModelMessage(string fileId, string underFolder, string objectName, FileOpUiEvents.FileBlobInfoData inBlobData, Vector3 modelPosition, NetworkTargets networkTargets = NetworkTargets.OTHERS)
        {
            SaveCurrent3DModelState(fileId, underFolder, objectName, false, inBlobData, modelPosition);
        }

        /// <summary>
        /// Same path as SendPlay3DModelMessage, but the file id also serves as the object name and
        /// the fourth argument is true.
        /// </summary>
        public void SendPlayOriginal3DModelMessage(string fileId, string underFolder, FileOpUiEvents.FileBlobInfoData inBlobData, Vector3 modelPosition, NetworkTargets networkTargets = NetworkTargets.OTHERS)
        {
            SaveCurrent3DModelState(fileId, underFolder, fileId, true, inBlobData, modelPosition);
        }

        /// <summary>
        /// The payload is not decoded. Receiving this message only triggers a fresh fetch of every
        /// model's state through GetCurrent3DModelState.
        /// </summary>
        void OnReceivePlay3DModelMessage(MessageInfo messageInfo)
        {
            GetCurrent3DModelState("[OnReceivePlay3DModelMessage]");
        }

        /// <summary>
        /// The caller's tag is placed in front of the log line so the source of each refresh can be
        /// traced, and then GetMutiple3DModelStates does the fetch.
        /// </summary>
        public void GetCurrent3DModelState(string log)
        {
            Debug.Log(log + "[VRMeetingMultiplayerManager][GetMutiple3DModelStates] call GetMutiple3DModelStates()");
            GetMutiple3DModelStates();
        }

        /// <summary>
        /// Tells the chosen targets to close the model with this id, which defaults to the other
        /// participants, and then removes the model's stored state through the web service.
        /// </summary>
        public void SendClose3DModelMessage(long id, NetworkTargets networkTargets = NetworkTargets.OTHERS, bool immediatelyRequest = false)
        {
            VRMeetingMultiplayerClose3DModelMessage logMessage = new VRMeetingMultiplayerClose3DModelMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), id);
            Debug.Log("[VRMeetingMultiplayerManager][SendClose3DModelMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + logMessage.serialNum
                + ", id: " + id);
            // Unlike most sends in this class, the target comes from the caller, so the same close
            // can also be addressed to other groups.
            MessageInfo messageInfo = new MessageInfo(networkTargets, (short)VRMeetingMessageTypes.CLOSE_3D_MODEL,
                SerializationHelper<VRMeetingMultiplayerClose3DModelMessage>.SerializeToBytes(logMessage));
            SendMessage(messageInfo);

            // Removal runs after the send. Peers are therefore notified even when the guard in
            // Remove3DModelState returns early or the web request fails.
            Remove3DModelState(id, immediatelyRequest);
        }

        /// <summary>
        /// Builds a removal request for one model from the current file room's id and token, then
        /// posts it asynchronously; the outcome reaches only the two logging callbacks below.
        /// </summary>
        void Remove3DModelState(long id, bool immediatelyRequest)
        {
            Debug.Log("[VRMeetingMultiplayerManager][Remove3DModelState]");
            // Without a data manager, session data or current file room, the method returns
            // silently and no request is made.
            if (VRMeetingDataManager.instance == null || VRMeetingDataManager.instance.SessionData == null || VRMeetingDataManager.instance.SessionData.CurrentFileRoomData == null)
                return;
            // A new helper is created for each removal, so no request state is shared between
            // calls.
            VrMeetingWebServiceHelper webHelper = new VrMeetingWebServiceHelper();
            Session.UpdateOrRemoveContentRoomModelInput inputData = new Session.UpdateOrRemoveContentRoomModelInput();
            inputData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            inputData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            inputData.id = id;
            // The state object is built from the local profile id alone. Its JSON goes into the
            // data field alongside the model id.
            IVRMeetingCurrentMeeetingStateBase currentMeeting = new IVRMeetingCurrentMeeetingStateBase(VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
            inputData.data = currentMeeting.ToJsonString();
            // The call returns at once. OnRemove3DModelStateResult or
            // OnRemove3DModelStateResultError runs later with the response text.
            webHelper.RemoveContentRoomMultipleModelDataRequest(inputData, OnRemove3DModelStateResult, OnRemove3DModelStateResultError);
        }

        /// <summary>
        /// The success path only logs the response. Local and peer state have already been updated
        /// by the close message, so nothing here reverts or retries.
        /// </summary>
        void OnRemove3DModelStateResult(string inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnRemove3DModelStateResult] inData=" + inData);
        }

        /// <summary>
        /// A failure is only logged. Other participants have still received the close, so they may
        /// disagree with the stored room state until it is fetched again.
        /// </summary>
        void OnRemove3DModelStateResultError(string inData)
        {
            Debug.Log("[VRMeetingMultiplayerManager][OnRemove3DModelStateResultError] inData=" + inData);
        }

        /// <summary>
        /// Turns a received close into a VRMeetingMultiplayerClose3DModelEvent carrying the sender,
        /// false as its second argument, and the model id. Nothing in this handler touches the web
        /// service.
        /// </summary>
        void OnReceiveClose3DModelMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerClose3DModelMessage logMessage = SerializationHelper<VRMeetingMultiplayerClose3DModelMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveClose3DModelMessage] Sender: " + logMessage.senderPlayerId
                + ", serialNum: " + logMessage.serialNum
                + ", object id: " + logMessage.id);

            EventBus.TriggerEvent(new VRMeetingMultiplayerClose3DModelEvent(logMessage.senderPlayerId, false, logMessage.id));
        }

        /// <summary>
        /// The request carries only the sender id and a serial number; any state in reply has to
        /// come through other messages.
        /// </summary>
        public void SendCurrentStatusRequestMessage()
        {
            VRMeetingMultiplayerCurrentStatusRequestMessage logMessage = new VRMeetingMultiplayerCurrentStatusRequestMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum());
            Debug.Log("[VRMeetingMultiplayerManager][SendCurrentStatusRequestMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + logMessage.serialNum);
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (short)VRMeetingMessageTypes.CURRENT_STATUS_REQUEST,
                SerializationHelper<VRMeetingMultiplayerCurrentStatusRequestMessage>.SerializeToBytes(logMessage));
            SendMessage(messageInfo);
        }

        /// <summary>
        /// Raises VRMeetingMultiplayerCurrentStatusRequestEvent with the asker's id, so listeners
        /// know which participant needs the current status.
        /// </summary>
        void OnReceiveCurrentStatusRequestMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerCurrentStatusRequestMessage logMessage = SerializationHelper<VRMeetingMultiplayerCurrentStatusRequestMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveCurrentStatusRequestMessage] Sender: " + logMessage.senderPlayerId
                + ", serialNum: " + logMessage.serialNum);

            EventBus.TriggerEvent(new VRMeetingMultiplayerCurrentStatusRequestEvent(logMessage.senderPlayerId));
        }

        /// <summary>
        /// A signal with no content beyond the sender id and serial number; receivers learn only
        /// that this participant triggered a public note.
        /// </summary>
        public void SendPublicNoteMessage()
        {
            VRMeetingMultiplayerPublicNoteMessage logMessage = new VRMeetingMultiplayerPublicNoteMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum());
            Debug.Log("[VRMeetingMultiplayerManager][SendPublicNoteMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + logMessage.serialNum);
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (short)VRMeetingMessageTypes.PUBLIC_NOTE,
                SerializationHelper<VRMeetingMultiplayerPublicNoteMessage>.SerializeToBytes(logMessage));
            SendMessage(messageInfo);
        }

        /// <summary>
        /// Republishes the public note signal as an event carrying only the sender id.
        /// </summary>
        void OnReceivePublicNoteMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerPublicNoteMessage logMessage = SerializationHelper<VRMeetingMultiplayerPublicNoteMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceivePublicNoteMessage] Sender: " + logMessage.senderPlayerId
                + ", serialNum: " + logMessage.serialNum);

            EventBus.TriggerEvent(new VRMeetingMultiplayerPublicNoteEvent(logMessage.senderPlayerId));
        }

        /// <summary>
        /// Like the public note, this annotation message carries only the sender id and serial
        /// number.
        /// </summary>
        public void SendAnnotationMessage()
        {
            VRMeetingMultiplayerAnnotationMessage logMessage = new VRMeetingMultiplayerAnnotationMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum());
            Debug.Log("[VRMeetingMultiplayerManager][SendAnnotationMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + logMessage.serialNum);
            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (short)VRMeetingMessageTypes.ANNOTATION,
                SerializationHelper<VRMeetingMultiplayerAnnotationMessage>.SerializeToBytes(logMessage));
            SendMessage(messageInfo);
        }

        /// <summary>
        /// Raises VRMeetingMultiplayerAnnotationEvent with just the sender id; no annotation GUID
        /// is available at this point.
        /// </summary>
        void OnReceiveAnnotationMessage(MessageInfo messageInfo)
        {
            VRMeetingMultiplayerAnnotationMessage logMessage = SerializationHelper<VRMeetingMultiplayerAnnotationMessage>.DeserializeFromBytes(messageInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveAnnotationMessage] Sender: " + logMessage.senderPlayerId
                + ", serialNum: " + logMessage.serialNum);

            EventBus.TriggerEvent(new VRMeetingMultiplayerAnnotationEvent(logMessage.senderPlayerId));
        }

        /// <summary>
        /// Opens a drag on one annotation. The GUID selects the annotation, and the time stamp and
        /// hand say when and with which hand the drag began, so later transform and end-drag
        /// messages can be matched by GUID.
        /// </summary>
        public void SendStartDragAnnotationMessage(string inAnnoGuid, long inTimeStamp, Hand inHand)
        {
            VRMeetingMultiplayerStartDragAnnotationMessage logMessage = new VRMeetingMultiplayerStartDragAnnotationMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inAnnoGuid, inTimeStamp, inHand);
            Debug.Log("[VRMeetingMultiplayerManager][SendStartDragAnnotationMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + logMessage.serialNum + ", anno GUID : " + inAnnoGuid + ", time stamp : " + inTimeStamp + ", hand : " + inHand);

            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (short)VRMeetingMessageTypes.START_DRAG_ANNOTATION,
                SerializationHelper<VRMeetingMultiplayerStartDragAnnotationMessage>.SerializeToBytes(logMessage));
            SendMessage(messageInfo);
        }

        /// <summary>
        /// Forwards the annotation GUID, the start time stamp and the hand id unchanged to
        /// VRMeetingMultiplayerStartDragAnnotationEvent.
        /// </summary>
        void OnReceiveStartDragAnnotationMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerStartDragAnnotationMessage logMessage = SerializationHelper<VRMeetingMultiplayerStartDragAnnotationMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveStartDragAnnotationMessage] Sender: " + logMessage.senderPlayerId
                + ", serialNum: " + logMessage.serialNum);
            EventBus.TriggerEvent(new VRMeetingMultiplayerStartDragAnnotationEvent(logMessage.senderPlayerId, 
                logMessage.annotationGuid, logMessage.startDragTimeStamp, logMessage.handId));
        }

        /// <summary>
        /// Sends one pose update per call, with position and rotation as separate float components;
        /// every call takes a new serial number. Only the position is written to the log.
        /// </summary>
        public void SendDraggingAnnotationMessage(string inAnnoGuid, float inPosX, float inPosY, float inPosZ, float inRotX, float inRotY, float inRotZ)
        {
            VRMeetingMultiplayerAnnotationTransformMessage logMessage = new VRMeetingMultiplayerAnnotationTransformMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inAnnoGuid, inPosX, inPosY, inPosZ, inRotX, inRotY, inRotZ);
            Debug.Log("[VRMeetingMultiplayerManager][SendDraggingAnnotationMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + logMessage.serialNum + ", anno GUID : " + inAnnoGuid + ", pos X : " + inPosX + ", pos Y : " + inPosY + ", pos Z : " + inPosZ);

            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (short)VRMeetingMessageTypes.ANNOTATION_TRANSFORM,
                SerializationHelper<VRMeetingMultiplayerAnnotationTransformMessage>.SerializeToBytes(logMessage));
            SendMessage(messageInfo);
        }

        /// <summary>
        /// Rebuilds the event from the six position and rotation floats in the same order they were
        /// sent: X, Y, Z for position, then for rotation.
        /// </summary>
        void OnReceiveDraggingAnnotationMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerAnnotationTransformMessage logMessage = SerializationHelper<VRMeetingMultiplayerAnnotationTransformMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveDraggingAnnotationMessage] Sender: " + logMessage.senderPlayerId
                + ", serialNum: " + logMessage.serialNum);

            EventBus.TriggerEvent(new VRMeetingMultiplayerUpdateAnnotationTransformEvent(logMessage.senderPlayerId, 
                logMessage.annotationGuid, logMessage.posX, logMessage.posY, logMessage.posZ, logMessage.rotX, logMessage.rotY, logMessage.rotZ));
        }

        /// <summary>
        /// Opens a scale gesture on an annotation, with the same GUID, time stamp and hand fields
        /// as the start-drag message but a different message type.
        /// </summary>
        public void SendStartScaleAnnotationMessage(string inAnnoGuid, long inTimeStamp, Hand inHand)
        {
            VRMeetingMultiplayerStartScaleAnnotationMessage logMessage = new VRMeetingMultiplayerStartScaleAnnotationMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inAnnoGuid, inTimeStamp, inHand);
            Debug.Log("[VRMeetingMultiplayerManager][SendStartScaleAnnotationMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + logMessage.serialNum + ", anno GUID : " + inAnnoGuid + ", time stamp : " + inTimeStamp + ", hand : " + inHand);

            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (short)VRMeetingMessageTypes.START_SCALE_ANNOTATION,
                SerializationHelper<VRMeetingMultiplayerStartScaleAnnotationMessage>.SerializeToBytes(logMessage));
            SendMessage(messageInfo);
        }
        /// <summary>
        /// Forwards the scale start to VRMeetingMultiplayerStartScaleAnnotationEvent using the
        /// annotation GUID, time stamp and hand id.
        /// </summary>
        void OnReceiveStartScaleAnnotationMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerStartScaleAnnotationMessage logMessage = SerializationHelper<VRMeetingMultiplayerStartScaleAnnotationMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveStartScaleAnnotationMessage] Sender: " + logMessage.senderPlayerId
                + ", serialNum: " + logMessage.serialNum);
            EventBus.TriggerEvent(new VRMeetingMultiplayerStartScaleAnnotationEvent(logMessage.senderPlayerId, 
                logMessage.annotationGuid, logMessage.startScaleTimeStamp, logMessage.handId));
        }

        /// <summary>
        /// Sends the annotation's new size as two corner points, upper left and bottom right, each
        /// with an X and a Y value. There is no depth or rotation.
        /// </summary>
        public void SendScalingAnnotationMessage(string inAnnoGuid, float inUpperLeftCornerX, float inUpperLeftCornerY, float inBottomRightCornerX, float inBottomRightCornerY)
        {
            VRMeetingMultiplayerAnnotationScaleMessage logMessage = new VRMeetingMultiplayerAnnotationScaleMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inAnnoGuid, inUpperLeftCornerX, inUpperLeftCornerY, inBottomRightCornerX, inBottomRightCornerY);
            Debug.Log("[VRMeetingMultiplayerManager][SendScalingAnnotationMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + logMessage.serialNum + ", anno GUID : " + inAnnoGuid + ", inUpperLeftCornerX : " + inUpperLeftCornerX + 
                ", inUpperLeftCornerY : " + inUpperLeftCornerY + ", inBottomRightCornerX : " + inBottomRightCornerX + ", inBottomRightCornerY : " + inBottomRightCornerY);

            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (short)VRMeetingMessageTypes.ANNOTATION_SCALE,
                SerializationHelper<VRMeetingMultiplayerAnnotationScaleMessage>.SerializeToBytes(logMessage));
            SendMessage(messageInfo);
        }

        /// <summary>
        /// Passes the four corner values through in the order upper-left X, upper-left Y,
        /// bottom-right X, bottom-right Y, which matches the send above.
        /// </summary>
        void OnReceiveScalingAnnotationMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerAnnotationScaleMessage logMessage = SerializationHelper<VRMeetingMultiplayerAnnotationScaleMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveScalingAnnotationMessage] Sender: " + logMessage.senderPlayerId
                + ", serialNum: " + logMessage.serialNum);

            EventBus.TriggerEvent(new VRMeetingMultiplayerUpdateAnnotationScaleEvent(logMessage.senderPlayerId, 
                logMessage.annotationGuid, logMessage.upperLeftCornerX, logMessage.upperLeftCornerY, logMessage.bottomRightCornerX, logMessage.bottomRightCornerY));
        }

        /// <summary>
        /// Closes a scale gesture. Only the GUID and the hand are carried; there is no time stamp.
        /// </summary>
        public void SendEndScaleAnnotationMessage(string inAnnoGuid, Hand inHand)
        {
           VRMeetingMultiplayerEndScaleAnnotationMessage logMessage = new VRMeetingMultiplayerEndScaleAnnotationMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inAnnoGuid, inHand);
            Debug.Log("[VRMeetingMultiplayerManager][SendEndScaleAnnotationMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + logMessage.serialNum + ", anno GUID : " + inAnnoGuid + ", hand : " + inHand);

            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (short)VRMeetingMessageTypes.END_SCALE_ANNOTATION,
                SerializationHelper<VRMeetingMultiplayerEndScaleAnnotationMessage>.SerializeToBytes(logMessage));
            SendMessage(messageInfo);
        }
        /// <summary>
        /// Raises the end-of-scale event with the sender, annotation GUID and hand id.
        /// </summary>
        void OnReceiveEndScaleAnnotationMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerEndScaleAnnotationMessage logMessage = SerializationHelper<VRMeetingMultiplayerEndScaleAnnotationMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveEndScaleAnnotationMessage] Sender: " + logMessage.senderPlayerId
                + ", serialNum: " + logMessage.serialNum);
            EventBus.TriggerEvent(new VRMeetingMultiplayerEndScaleAnnotationEvent(logMessage.senderPlayerId, logMessage.annotationGuid, logMessage.handId));
        }

        /// <summary>
        /// The end-drag message is built from the sender id, serial number, annotation GUID and
        /// hand only.
        /// </summary>
        public void SendEndDragAnnotationMessage(string inAnnoGuid, long inTimeStamp, Hand inHand)
        {
            VRMeetingMultiplayerEndDragAnnotationMessage logMessage = new VRMeetingMultiplayerEndDragAnnotationMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inAnnoGuid, inHand);
            Debug.Log("[VRMeetingMultiplayerManager][SendEndDragAnnotationMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + logMessage.serialNum + ", anno GUID : " + inAnnoGuid + ", hand : " + inHand);

            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (short)VRMeetingMessageTypes.END_DRAG_ANNOTATION,
                SerializationHelper<VRMeetingMultiplayerEndDragAnnotationMessage>.SerializeToBytes(logMessage));
            SendMessage(messageInfo);
        }

        /// <summary>
        /// Raises the end-of-drag event with the sender, annotation GUID and hand id, completing
        /// the start, transform and end sequence for that GUID.
        /// </summary>
        void OnReceiveEndDragAnnotationMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerEndDragAnnotationMessage logMessage = SerializationHelper<VRMeetingMultiplayerEndDragAnnotationMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveEndDragAnnotationMessage] Sender: " + logMessage.senderPlayerId
                + ", serialNum: " + logMessage.serialNum);
            EventBus.TriggerEvent(new VRMeetingMultiplayerEndDragAnnotationEvent(logMessage.senderPlayerId, logMessage.annotationGuid, logMessage.handId));
        }

        /// <summary>
        /// Announces that an annotation was deleted. The time stamp travels with the GUID so
        /// receivers can tell when the deletion happened.
        /// </summary>
        public void SendDeleteAnnotationMessage(string inAnnoGuid, long inTimeStamp)
        {
            VRMeetingMultiplayerDeleteAnnotationMessage logMessage = new VRMeetingMultiplayerDeleteAnnotationMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inAnnoGuid, inTimeStamp);
            Debug.Log("[VRMeetingMultiplayerManager][SendDeleteAnnotationMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + logMessage.serialNum + ", anno GUID : " + inAnnoGuid + ", time stamp : " + inTimeStamp);

            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (short)VRMeetingMessageTypes.DELETE_ANNOTATION,
                SerializationHelper<VRMeetingMultiplayerDeleteAnnotationMessage>.SerializeToBytes(logMessage));
            SendMessage(messageInfo);
        }

        /// <summary>
        /// Passes the GUID and deletion time stamp to VRMeetingMultiplayerDelAnnotationEvent; this
        /// handler removes nothing itself.
        /// </summary>
        void OnReceiveDeleteAnnotationMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerDeleteAnnotationMessage logMessage = SerializationHelper<VRMeetingMultiplayerDeleteAnnotationMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveDeleteAnnotationMessage] Sender: " + logMessage.senderPlayerId
                + ", serialNum: " + logMessage.serialNum);
            EventBus.TriggerEvent(new VRMeetingMultiplayerDelAnnotationEvent(logMessage.senderPlayerId, 
                logMessage.annotationGuid, logMessage.timeStamp));
        }

        /// <summary>
        /// Announces that the sender has started uploading an annotation as a text file, identified
        /// by GUID and a time stamp. Nothing is uploaded in this method.
        /// </summary>
        public void SendStartUploadingAnnotationAsTxtFileMessage(string inAnnoGuid, long inTimeStamp)
        {
            VRMeetingMultiplayerStartUploadingAnnotationAsTxtFileMessage logMessage = new VRMeetingMultiplayerStartUploadingAnnotationAsTxtFileMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inAnnoGuid, inTimeStamp);
            Debug.Log("[VRMeetingMultiplayerManager][SendStartUploadingAnnotationAsTxtFileMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                + ", serialNum: " + logMessage.serialNum + ", anno GUID : " + inAnnoGuid + ", time stamp : " + inTimeStamp);

            MessageInfo messageInfo = new MessageInfo(NetworkTargets.OTHERS, (short)VRMeetingMessageTypes.START_UPLOAD_ANNOTATION_TXT,
                SerializationHelper<VRMeetingMultiplayerStartUploadingAnnotationAsTxtFileMessage>.SerializeToBytes(logMessage));
            SendMessage(messageInfo);
        }

        /// <summary>
        /// Forwards the upload start with the sender, GUID and time stamp to
        /// VRMeetingMultiplayerStartUploadAnnotationAsTxtFileEvent, and listeners of that event do
        /// the rest.
        /// </summary>
        void OnReceiveStartUploadingAnnotationAsTxtFileMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerStartUploadingAnnotationAsTxtFileMessage logMessage = SerializationHelper<VRMeetingMultiplayerStartUploadingAnnotationAsTxtFileMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveStartUploadingAnnotationAsTxtFileMessage] Sender: " + logMessage.senderPlayerId
                + ", serialNum: " + logMessage.serialNum);
            EventBus.TriggerEvent(new VRMeetingMultiplayerStartUploadAnnotationAsTxtFileEvent(logMessage.senderPlayerId,
                logMessage.annotationGuid, logMessage.timeStamp));
        }
    }

}
