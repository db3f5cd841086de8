/*
 * Carries annotation, content-window, PDF/PDS and PPT window actions between meeting participants
 * as small serialized messages. Every Send method builds a message object with the local profile
 * id and a new serial number, logs it, and wraps it in MessageInfo with a target and a
 * VRMeetingMultiplayerMessages code. It then calls SendMessage from the MultiplayerManager base.
 * The matching OnReceive method deserializes MessageInfo.data back into the same message class and
 * publishes an EventBus event built from its fields, so scene objects subscribe to events rather
 * than to the network. Most sends target OTHERS; the unrequest-control send is addressed to one
 * player by owner id.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using CommonComponent;
using CommonComponent.Multiplayer;
//using TriLib;
using VRMeeting.Events;
using VRMeeting.Events.Multiplayer;

namespace VRMeeting.Multiplayer
{
    public partial class VRMeetingMultiplayerManager : MultiplayerManager
    {
        #region Annotations

        /// <summary>
        /// Reports that an annotation's upload has ended. The annotation GUID and inTimeStamp are
        /// carried unchanged into the receiver's event. The serial number is taken when the message
        /// is constructed, before SendMessage runs, so every call uses up one number.
        /// </summary>
        public void SendEndUploadingAnnotationAsTxtFileMessage( string inAnnoGuid, long inTimeStamp )
        {
            VRMeetingMultiplayerEndUploadingAnnotationAsTxtFileMessage msg =
                new VRMeetingMultiplayerEndUploadingAnnotationAsTxtFileMessage( VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inAnnoGuid, inTimeStamp );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][SendEndUploadingAnnotationAsTxtFileMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum.ToString() + ", anno GUID : " + inAnnoGuid + ", time stamp : " + inTimeStamp.ToString() );

			// The enum cast to int is the type code sent with the bytes. This code and the message
			// class must stay paired so the matching OnReceive method deserializes with the same
			// type.
			MessageInfo msgInfo = new MessageInfo( NetworkTargets.OTHERS, ( int ) VRMeetingMultiplayerMessages.END_UPLOADING_ANNOTATION_AS_TXT_FILE,
				SerializationHelper<VRMeetingMultiplayerEndUploadingAnnotationAsTxtFileMessage>.SerializeToBytes( msg ) );

            SendMessage( msgInfo );
        }

        /// <summary>
        /// Builds the event from the message's annotationGuid and timeStamp fields. These are the
        /// fields the sender's constructor filled from inAnnoGuid and inTimeStamp.
        /// </summary>
        private void OnReceiveEndUploadingAnnotationAsTxtFileMessage( MessageInfo inMsgInfo )
        {
            VRMeetingMultiplayerEndUploadingAnnotationAsTxtFileMessage msg = SerializationHelper<VRMeetingMultiplayerEndUploadingAnnotationAsTxtFileMessage>.DeserializeFromBytes( inMsgInfo.data );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][OnReceiveEndUploadingAnnotationAsTxtFileMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum.ToString() );
            VRMeetingMultiplayerEndUploadAnnotationAsTxtFileEvent eventObj = new VRMeetingMultiplayerEndUploadAnnotationAsTxtFileEvent( msg.senderPlayerId, msg.annotationGuid, msg.timeStamp );
            EventBus.TriggerEvent( eventObj );
        }

        /// <summary>
        /// Start editing and end editing each send the annotation GUID with a timestamp. Receivers
        /// get that value as startEditingTimeStamp here, and as endEditingTimeStamp for the end
        /// message.
        /// </summary>
        public void SendStartEditingAnnotationMessage( string inAnnoGuid, long inTimeStamp )
        {
            VRMeetingMultiplayerStartEditingAnnotationMessage msg = 
                new VRMeetingMultiplayerStartEditingAnnotationMessage( VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inAnnoGuid, inTimeStamp );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][SendStartEditingAnnotationMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum.ToString() + ", anno GUID : " + inAnnoGuid + ", time stamp : " + inTimeStamp.ToString() );

			MessageInfo msgInfo = new MessageInfo( NetworkTargets.OTHERS, ( int ) VRMeetingMultiplayerMessages.START_EDITING_ANNOTATION,
				SerializationHelper<VRMeetingMultiplayerStartEditingAnnotationMessage>.SerializeToBytes( msg ) );

            SendMessage( msgInfo );
        }

        /// <summary>
        /// Logs the GUID and start timestamp together with the sender and serial number, then
        /// raises the start-editing event with the sender id, GUID and timestamp.
        /// </summary>
        private void OnReceiveStartEditingAnnotationMessage( MessageInfo inMsgInfo )
        {
            VRMeetingMultiplayerStartEditingAnnotationMessage msg = SerializationHelper<VRMeetingMultiplayerStartEditingAnnotationMessage>.DeserializeFromBytes( inMsgInfo.data );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][OnReceiveStartEditingAnnotationMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum.ToString() +
                ", anno guid : " + msg.annotationGuid + ", time stamp : " + msg.startEditingTimeStamp.ToString() );
            VRMeetingMultiplayerStartEditingAnnotationEvent eventObj = new VRMeetingMultiplayerStartEditingAnnotationEvent( msg.senderPlayerId, msg.annotationGuid, msg.startEditingTimeStamp );
            EventBus.TriggerEvent( eventObj );
        }

        /// <summary>
        /// Mirrors the start-editing send, using the END_EDITING_ANNOTATION code and its own
        /// message class. The two must not be swapped, because each receiver reads a differently
        /// named timestamp field.
        /// </summary>
        public void SendEndEditingAnnotationMessage( string inAnnoGuid, long inTimeStamp )
        {
            VRMeetingMultiplayerEndEditingAnnotationMessage msg =
                new VRMeetingMultiplayerEndEditingAnnotationMessage( VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inAnnoGuid, inTimeStamp );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][SendEndEditingAnnotationMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum.ToString() + ", anno GUID : " + inAnnoGuid + ", time stamp : " + inTimeStamp.ToString() );

			MessageInfo msgInfo = new MessageInfo( NetworkTargets.OTHERS, ( int ) VRMeetingMultiplayerMessages.END_EDITING_ANNOTATION,
				SerializationHelper<VRMeetingMultiplayerEndEditingAnnotationMessage>.SerializeToBytes( msg ) );

            SendMessage( msgInfo );
        }

        /// <summary>
        /// Raises the end-editing event from endEditingTimeStamp. The receiver logs the GUID and
        /// timestamp, as it does for start editing.
        /// </summary>
        private void OnReceiveEndEditingAnnotationMessage( MessageInfo inMsgInfo )
        {
            VRMeetingMultiplayerEndEditingAnnotationMessage msg = SerializationHelper<VRMeetingMultiplayerEndEditingAnnotationMessage>.DeserializeFromBytes( inMsgInfo.data );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][OnReceiveEndEditingAnnotationMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum.ToString() +
                ", anno guid : " + msg.annotationGuid + ", time stamp : " + msg.endEditingTimeStamp.ToString() );
            VRMeetingMultiplayerEndEditingAnnotationEvent eventObj = new VRMeetingMultiplayerEndEditingAnnotationEvent( msg.senderPlayerId, msg.annotationGuid, msg.endEditingTimeStamp );
            EventBus.TriggerEvent( eventObj );
        }

        #endregion Annotations

        #region ContentWindow

        /// <summary>
        /// Sends only the window GUID with the sender id and serial number. No position, scale or
        /// content is in this message.
        /// </summary>
        public void SendPublishNewContentWindowMessage( string inGuid )
        {
            VRMeetingMultiplayerPublishNewContentWindowMessage msg =
                new VRMeetingMultiplayerPublishNewContentWindowMessage( VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inGuid );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][SendPublishNewContentWindowMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum.ToString() );

			MessageInfo msgInfo = new MessageInfo( NetworkTargets.OTHERS, ( int ) VRMeetingMultiplayerMessages.PUBLISH_NEW_CONTENT_WINDOW,
				SerializationHelper<VRMeetingMultiplayerPublishNewContentWindowMessage>.SerializeToBytes( msg ) );

            SendMessage( msgInfo );
        }

        /// <summary>
        /// Passes the sender id and GUID straight into the publish event. The log records only
        /// sender and serial number, not the GUID.
        /// </summary>
        private void OnReceivePublisheNewContentWindowMessage( MessageInfo messageInfo)
        {
            VRMeetingMultiplayerPublishNewContentWindowMessage msg = SerializationHelper<VRMeetingMultiplayerPublishNewContentWindowMessage>.DeserializeFromBytes( messageInfo.data );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][OnReceivePublisheNewContentWindowMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum.ToString() );
            VRMeetingMultiplayerPublishNewContentWindowEvent eventObj = new VRMeetingMultiplayerPublishNewContentWindowEvent( msg.senderPlayerId, msg.guid);
            EventBus.TriggerEvent( eventObj ); 
        }

        /// <summary>
        /// Starts a drag. It carries the window GUID, the start time and the Hand enum value for
        /// the hand doing the drag. The log labels the window GUID as "anno GUID".
        /// </summary>
        public void SendStartDragContentWindowMessage( string inWinGuid, long inTimeStamp, Hand inHand )
        {
            VRMeetingMultiplayerStartDragContentWindowMessage msg =
                new VRMeetingMultiplayerStartDragContentWindowMessage( VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inWinGuid , inTimeStamp, inHand );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][SendStartDragContentWindowMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum.ToString()
                + ", anno GUID : " + inWinGuid + ", time stamp : " + inTimeStamp.ToString() + ", hand : " + inHand.ToString() );

			MessageInfo msgInfo = new MessageInfo( NetworkTargets.OTHERS, ( int ) VRMeetingMultiplayerMessages.START_DRAGGING_CONTENT_WINDOW,
				SerializationHelper<VRMeetingMultiplayerStartDragContentWindowMessage>.SerializeToBytes( msg ) );

            SendMessage( msgInfo );
        }

        /// <summary>
        /// The event receives the start time as startDragTimeStamp and the hand as handId, the
        /// names the message class uses for inTimeStamp and inHand.
        /// </summary>
        private void OnReceiveStartDragContentWindowMessage( MessageInfo inMsgInfo )
        {
            VRMeetingMultiplayerStartDragContentWindowMessage msg = SerializationHelper<VRMeetingMultiplayerStartDragContentWindowMessage>.DeserializeFromBytes( inMsgInfo.data );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][OnReceiveStartDragContentWindowMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum.ToString() );
            VRMeetingMultiplayerStartDragContentWindowEvent eventObj = new VRMeetingMultiplayerStartDragContentWindowEvent( msg.senderPlayerId, msg.guid , msg.startDragTimeStamp, msg.handId );
            EventBus.TriggerEvent( eventObj );
        }

        /// <summary>
        /// Sends three position and three rotation components as six separate floats in X, Y, Z
        /// order. The log records only the position values. Each call draws its own serial number.
        /// </summary>
        public void SendDraggingContentWindowMessage( string inGuid, float inPosX, float inPosY, float inPosZ, float inRotX, float inRotY, float inRotZ )
        {
            VRMeetingMultiplayerContentWindowTransformMessage msg =
                new VRMeetingMultiplayerContentWindowTransformMessage( VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inGuid, inPosX, inPosY,inPosZ, inRotX, inRotY,inRotZ) ;
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][SendDraggingContentWindowMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum.ToString()
                + ", GUID : " + inGuid + ", pos X : " + inPosX.ToString() + ", pos Y : " + inPosY.ToString() + ", pos Z : " + inPosZ.ToString() );

			MessageInfo msgInfo = new MessageInfo( NetworkTargets.OTHERS, ( int ) VRMeetingMultiplayerMessages.DRAGGING_CONTENT_WINDOW,
				SerializationHelper<VRMeetingMultiplayerContentWindowTransformMessage>.SerializeToBytes( msg ) );

            SendMessage( msgInfo );
        }

        /// <summary>
        /// The event raised here is named UpdateContentWindowTransform, not Dragging. It gets the
        /// six components in the order position X, Y, Z then rotation X, Y, Z, matching the
        /// sender's arguments.
        /// </summary>
        private void OnReceiveDraggingContentWindowMessage( MessageInfo inMsgInfo )
        {
            VRMeetingMultiplayerContentWindowTransformMessage msg = SerializationHelper<VRMeetingMultiplayerContentWindowTransformMessage>
                .DeserializeFromBytes( inMsgInfo.data );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][OnReceiveDraggingContentWindowMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum.ToString() );
            VRMeetingMultiplayerUpdateContentWindowTransformEvent eventObj = new 
                VRMeetingMultiplayerUpdateContentWindowTransformEvent( msg.senderPlayerId, msg.guid, msg.posX, msg.posY, msg.posZ, msg.rotX, msg.rotY, msg.rotZ );
            EventBus.TriggerEvent( eventObj );
        }

        /// <summary>
        /// Carries the hand and the full final position and rotation, so receivers get the end pose
        /// from this message itself. The message constructor takes the hand before the six floats,
        /// and inTimeStamp is not among its arguments.
        /// </summary>
        public void SendEndDragContentWindowMessage(string inGuid, long inTimeStamp, Hand inHand, float inPosX, float inPosY, float inPosZ, float inRotX, float inRotY, float inRotZ)
        {
            VRMeetingMultiplayerEndDragContentWindowMessage msg =
                new VRMeetingMultiplayerEndDragContentWindowMessage( VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inGuid, inHand, inPosX, inPosY, inPosZ, inRotX, inRotY, inRotZ );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][SendEndDragContentWindowMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum.ToString()
                + ", GUID : " + inGuid + ", hand : " + inHand.ToString() );

			MessageInfo msgInfo = new MessageInfo( NetworkTargets.OTHERS, ( int ) VRMeetingMultiplayerMessages.END_DRAGGING_CONTENT_WINDOW,
				SerializationHelper<VRMeetingMultiplayerEndDragContentWindowMessage>.SerializeToBytes( msg ) );

            SendMessage( msgInfo );
        }

        /// <summary>
        /// Builds the end-drag event in the order guid, handId, position X, Y, Z, rotation X, Y, Z,
        /// the same order the message constructor received them.
        /// </summary>
        private void OnReceiveEndDragContentWindowMessage( MessageInfo inMsgInfo )
        {
            VRMeetingMultiplayerEndDragContentWindowMessage msg = SerializationHelper<VRMeetingMultiplayerEndDragContentWindowMessage>.DeserializeFromBytes( inMsgInfo.data );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][OnReceiveEndDragContentWindowMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum.ToString() );
            VRMeetingMultiplayerEndDragContentWindowEvent eventObj = new VRMeetingMultiplayerEndDragContentWindowEvent( msg.senderPlayerId, msg.guid , msg.handId, msg.posX, msg.posY, msg.posZ, msg.rotX, msg.rotY, msg.rotZ );
            EventBus.TriggerEvent( eventObj );
        }

        /// <summary>
        /// Sends the window GUID and a timestamp to OTHERS. The log includes both values.
        /// </summary>
        public void SendDeleteContentWindowMessage( string inGuid, long inTimeStamp )
        {
            VRMeetingMultiplayerDeleteContentWindowMessage msg =
                new VRMeetingMultiplayerDeleteContentWindowMessage( VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inGuid, inTimeStamp );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][SendDeleteContentWindowMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum.ToString()
                + ", GUID : " + inGuid + ", time stamp : " + inTimeStamp.ToString() );

			MessageInfo msgInfo = new MessageInfo( NetworkTargets.OTHERS, ( int ) VRMeetingMultiplayerMessages.DELETE_CONTENT_WINDOW,
				SerializationHelper<VRMeetingMultiplayerDeleteContentWindowMessage>.SerializeToBytes( msg ) );

            SendMessage( msgInfo );
        }

        /// <summary>
        /// Raises the event class named DelContentWindow (not Delete) with the sender id, GUID and
        /// timeStamp field.
        /// </summary>
        private void OnReceiveDeleteContentWindowMessage( MessageInfo inMsgInfo )
        {
            VRMeetingMultiplayerDeleteContentWindowMessage msg = SerializationHelper<VRMeetingMultiplayerDeleteContentWindowMessage>.DeserializeFromBytes( inMsgInfo.data );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][OnReceiveDeleteContentWindowMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum.ToString() );
            VRMeetingMultiplayerDelContentWindowEvent eventObj = new VRMeetingMultiplayerDelContentWindowEvent( msg.senderPlayerId, msg.guid, msg.timeStamp );
            EventBus.TriggerEvent( eventObj );
        }

        /// <summary>
        /// Scale travels in its own message, separate from the drag transform. It carries three
        /// factors, and receivers get X, Y and Z exactly as passed.
        /// </summary>
        public void SendScaleContentWindowMessage( string inGuid, float inScaleX, float inScaleY, float inScaleZ )
        {
            VRMeetingMultiplayerScaleContentWindowMessage msg =
                new VRMeetingMultiplayerScaleContentWindowMessage( VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inGuid, inScaleX, inScaleY, inScaleZ );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][SendScaleContentWindowMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum.ToString() +
                ", GUID : " + inGuid + ", scaleX : " + inScaleX.ToString() + ", scaleY : " + inScaleY.ToString() + ", scaleZ : " + inScaleZ.ToString() );

			MessageInfo msgInfo = new MessageInfo( NetworkTargets.OTHERS, ( int ) VRMeetingMultiplayerMessages.SCALE_CONTENT_WINDOW,
				SerializationHelper<VRMeetingMultiplayerScaleContentWindowMessage>.SerializeToBytes( msg ) );

            SendMessage( msgInfo );
        }

        /// <summary>
        /// Raises the scale event with scaleX, scaleY and scaleZ in that order. The log omits the
        /// values.
        /// </summary>
        private void OnReceiveScaleContentWindowMessage( MessageInfo inMsgInfo )
        {
            VRMeetingMultiplayerScaleContentWindowMessage msg = SerializationHelper<VRMeetingMultiplayerScaleContentWindowMessage>.DeserializeFromBytes( inMsgInfo.data );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][OnReceiveScaleContentWindowMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum.ToString() );
            VRMeetingMultiplayerScaleContentWindowEvent eventObj = new VRMeetingMultiplayerScaleContentWindowEvent( msg.senderPlayerId, msg.guid, msg.scaleX,msg.scaleY,msg.scaleZ );
            EventBus.TriggerEvent( eventObj );
        }
        #endregion ContentWindow


        #region PDF ContentWindow

        /// <summary>
        /// inPage goes out as given. Nothing here checks it against the document's page count, so
        /// receivers get whatever page value the caller used.
        /// </summary>
        public void SendPdfContentWindowChangePageMessage( string inGuid, int inPage )
        {
            VRMeetingMultiplayerPdfContentWindowChangePageMessage msg =
                new VRMeetingMultiplayerPdfContentWindowChangePageMessage( VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inGuid, inPage );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][SendPdfContentWindowChangePageMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum.ToString() +
                ", GUID : " + inGuid + ", page : " + inPage.ToString() );

			MessageInfo msgInfo = new MessageInfo( NetworkTargets.OTHERS, ( int ) VRMeetingMultiplayerMessages.PDF_CONTENT_WINDOW_CHANGE_PAGE,
				SerializationHelper<VRMeetingMultiplayerPdfContentWindowChangePageMessage>.SerializeToBytes( msg ) );

            SendMessage( msgInfo );
        }

        /// <summary>
        /// Raises the PDF page-change event with the sender id, GUID and page read from the
        /// message.
        /// </summary>
        private void OnReceivePdfContentWindowChangePageMessage( MessageInfo inMsgInfo )
        {
            VRMeetingMultiplayerPdfContentWindowChangePageMessage msg = SerializationHelper<VRMeetingMultiplayerPdfContentWindowChangePageMessage>.DeserializeFromBytes( inMsgInfo.data );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][OnReceivePdfContentWindowChangePageMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum.ToString() );
            VRMeetingMultiplayerPdfContentWindowChangePageEvent eventObj = new VRMeetingMultiplayerPdfContentWindowChangePageEvent( msg.senderPlayerId, msg.guid, msg.page );
            EventBus.TriggerEvent( eventObj );
        }

        /// <summary>
        /// Carries an image offset (inX, inY) and a two-component scale for the image inside a
        /// window. These are separate from the window's own 3D transform and scale messages.
        /// </summary>
        public void SendPDSContentWindowUpdateImageMoveZoomMessage( string inGuid, float inX, float inY,float inScaleX, float inScaleY )
        {
            VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomMessage msg =
                new VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomMessage( VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inGuid, inX, inY, inScaleX, inScaleY);
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][SendPDSContentWindowUpdateImageMoveZoomMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum.ToString() +
                ", GUID : " + inGuid + ", x : " + inX.ToString() + ", y : " + inY.ToString() + ", scaleX : " + inScaleX.ToString() + ", scaleY : " + inScaleY.ToString());

			MessageInfo msgInfo = new MessageInfo( NetworkTargets.OTHERS, ( int ) VRMeetingMultiplayerMessages.PDS_CONTENT_WINDOW_UPDATE_IMAGE_MOVE_ZOOM,
				SerializationHelper<VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomMessage>.SerializeToBytes( msg ) );

            SendMessage( msgInfo );
        }

        /// <summary>
        /// Forwards x, y, scaleX and scaleY in the same order the sender passed them.
        /// </summary>
        private void OnReceivePDSContentWindowUpdateImageMoveZoomMessage( MessageInfo inMsgInfo )
        {
            VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomMessage msg = SerializationHelper<VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomMessage>.DeserializeFromBytes( inMsgInfo.data );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][OnReceivePDSContentWindowUpdateImageMoveZoomMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum.ToString() );
            VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent eventObj = new VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent( msg.senderPlayerId, msg.guid,msg.x,msg.y,msg.scaleX,msg.scaleY);
            EventBus.TriggerEvent( eventObj );
        }

        #endregion PDF ContentWindow

        #region PPT ContentWindow

        /// <summary>
        /// Same shape as the PDF page change, but under the PPT_CONTENT_WINDOW_CHANGE_PAGE code and
        /// its own message class. Receivers of the two therefore raise different event types.
        /// </summary>
        public void SendPptContentWindowChangePageMessage( string inGuid, int inPage )
        {
            VRMeetingMultiplayerPptContentWindowChangePageMessage msg =
                new VRMeetingMultiplayerPptContentWindowChangePageMessage( VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inGuid, inPage );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][SendPptContentWindowChangePageMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum.ToString() +
                ", GUID : " + inGuid + ", page : " + inPage.ToString() );

			MessageInfo msgInfo = new MessageInfo( NetworkTargets.OTHERS, ( int ) VRMeetingMultiplayerMessages.PPT_CONTENT_WINDOW_CHANGE_PAGE,
				SerializationHelper<VRMeetingMultiplayerPptContentWindowChangePageMessage>.SerializeToBytes( msg ) );

            SendMessage( msgInfo );
        }

        /// <summary>
        /// Raises the PPT page-change event with the sender id, GUID and page.
        /// </summary>
        private void OnReceivePptContentWindowChangePageMessage( MessageInfo inMsgInfo )
        {
            VRMeetingMultiplayerPptContentWindowChangePageMessage msg = SerializationHelper<VRMeetingMultiplayerPptContentWindowChangePageMessage>.DeserializeFromBytes( inMsgInfo.data );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][OnReceivePptContentWindowChangePageMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum.ToString() );
            VRMeetingMultiplayerPptContentWindowChangePageEvent eventObj = new VRMeetingMultiplayerPptContentWindowChangePageEvent( msg.senderPlayerId, msg.guid, msg.page );
            EventBus.TriggerEvent( eventObj );
        }

        /// <summary>
        /// volume is an int sent unchanged. The log tag uses the message class name instead of the
        /// method name.
        /// </summary>
        public void SendPptContentWindowChangeVolumeMessage( string inGuid, int volume ) 
        {
            VRMeetingMultiplayerPptContentWindowChangeVolumeMessage msg =
                new VRMeetingMultiplayerPptContentWindowChangeVolumeMessage( VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inGuid, volume );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][VRMeetingMultiplayerPptContentWindowChangeVolumeMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum.ToString() +
                ", GUID : " + inGuid + ", volume : " + volume.ToString() );

			MessageInfo msgInfo = new MessageInfo( NetworkTargets.OTHERS, ( int ) VRMeetingMultiplayerMessages.PPT_CONTENT_WINDOW_CHANGE_VOLUME,
				SerializationHelper<VRMeetingMultiplayerPptContentWindowChangeVolumeMessage>.SerializeToBytes( msg ) );

            SendMessage( msgInfo );
        }

        /// <summary>
        /// Raises the volume-change event with the sender id, GUID and volume field. This log also
        /// uses the message class name as its tag.
        /// </summary>
        private void OnReceivePptContentWindowChangeVolumeMessage( MessageInfo inMsgInfo )
        {
            VRMeetingMultiplayerPptContentWindowChangeVolumeMessage msg = SerializationHelper<VRMeetingMultiplayerPptContentWindowChangeVolumeMessage>.DeserializeFromBytes( inMsgInfo.data );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][VRMeetingMultiplayerPptContentWindowChangeVolumeMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum.ToString() );
            VRMeetingMultiplayerPptContentWindowChangeVolumeEvent eventObj = new VRMeetingMultiplayerPptContentWindowChangeVolumeEvent( msg.senderPlayerId, msg.guid, msg.volume );
            EventBus.TriggerEvent( eventObj );
        }

        /// <summary>
        /// Only the window GUID and inRequesterId go into the message body; inOwnerId appears only
        /// in the log. The message targets OTHERS, so every other client's receive handler raises
        /// the request event.
        /// </summary>
        public void SendPDSRequestControlContentWindowMessage(string inGuid, string inOwnerId, string inRequesterId) 
        {
            VRMeetingMultiplayerPDSRequestControlContentWindowMessage msg =
                new VRMeetingMultiplayerPDSRequestControlContentWindowMessage( VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inGuid,inRequesterId );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][SendPDSRequestControlContentWindowMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum.ToString() +
                ", GUID : " + inGuid + ", owner id : " + inOwnerId + ", requester id : " + inRequesterId );

			MessageInfo msgInfo = new MessageInfo( NetworkTargets.OTHERS, ( int ) VRMeetingMultiplayerMessages.PDS_REQUEST_CONTROL_CONTENT_WINDOW,
				SerializationHelper<VRMeetingMultiplayerPDSRequestControlContentWindowMessage>.SerializeToBytes( msg ) );

            SendMessage( msgInfo );
        }

        /// <summary>
        /// Raises the event class RequestControlContentWindowEvent, which has no PDS prefix. It
        /// carries the sender id, the GUID and the requester id from the message.
        /// </summary>
        private void OnReceivePDSRequestControlContentWindowMessage( MessageInfo inMsgInfo )
        {
            VRMeetingMultiplayerPDSRequestControlContentWindowMessage msg = SerializationHelper<VRMeetingMultiplayerPDSRequestControlContentWindowMessage>.DeserializeFromBytes( inMsgInfo.data );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][OnReceivePDSRequestControlContentWindowMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum.ToString() );
            VRMeetingMultiplayerRequestControlContentWindowEvent eventObj = new VRMeetingMultiplayerRequestControlContentWindowEvent( msg.senderPlayerId, msg.guid,msg.requesterId );
            EventBus.TriggerEvent( eventObj );
        }

        /// <summary>
        /// Unlike the request, this uses SPECIFIC_PLAYER and passes inOwnerId as the extra
        /// MessageInfo argument, addressing the player with that id. The body still holds just the
        /// GUID and requester id.
        /// </summary>
        public void SendPDSUnrequestControlContentWindowMessage(string inGuid, string inOwnerId, string inRequesterId) 
        {
            VRMeetingMultiplayerPDSUnRequestControlContentWindowMessage msg =
                new VRMeetingMultiplayerPDSUnRequestControlContentWindowMessage( VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inGuid,inRequesterId );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][SendPDSUnrequestControlContentWindowMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum.ToString() +
                ", GUID : " + inGuid + ", owner id : " + inOwnerId + ", requester id : " + inRequesterId );

			MessageInfo msgInfo = new MessageInfo( NetworkTargets.SPECIFIC_PLAYER, ( int ) VRMeetingMultiplayerMessages.PDS_UNREQUEST_CONTROL_CONTENT_WINDOW,
				SerializationHelper<VRMeetingMultiplayerPDSUnRequestControlContentWindowMessage>.SerializeToBytes( msg ), inOwnerId );

            SendMessage( msgInfo );
        }

        /// <summary>
        /// Reads the requester from the unRequesterId field, which is the message class's name for
        /// the value the sender passed as inRequesterId.
        /// </summary>
        private void OnReceivePDSUnrequestControlContentWindowMessage( MessageInfo inMsgInfo )
        {
            VRMeetingMultiplayerPDSUnRequestControlContentWindowMessage msg = SerializationHelper<VRMeetingMultiplayerPDSUnRequestControlContentWindowMessage>.DeserializeFromBytes( inMsgInfo.data );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][OnReceivePDSUnrequestControlContentWindowMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum.ToString() );
            VRMeetingMultiplayerUnRequestControlContentWindowEvent eventObj = new VRMeetingMultiplayerUnRequestControlContentWindowEvent( msg.senderPlayerId, msg.guid,msg.unRequesterId);
            EventBus.TriggerEvent( eventObj );
        }

        /// <summary>
        /// Passes inOwnerId as the extra MessageInfo argument, as the unrequest send does, but with
        /// target OTHERS rather than SPECIFIC_PLAYER. The body carries the GUID and requester id.
        /// </summary>
        public void SendPDSCancelRequestControlContentWindowMessage( string inGuid, string inOwnerId, string inRequesterId )
        {
            VRMeetingMultiplayerPDSCancelRequestControlContentWindowMessage msg =
                new VRMeetingMultiplayerPDSCancelRequestControlContentWindowMessage( VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), inGuid, inRequesterId );
            UnityEngine.Debug.Log( "[VRMeetingMultiplayerManager][SendPDSCancelRequestControlContentWindowMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum.ToString() +
                ", GUID : " + inGuid + ", owner id : " + inOwnerId + ", requester id : " + inRequesterId );

			MessageInfo msgInfo = new MessageInfo( NetworkTargets.OTHERS, ( int ) VRMeetingMultiplayerMessages.PDS_CANCEL_REQUEST_CONTROL_CONTENT_WINDOW,
				SerializationHelper<VRMeetingMultiplayerPDSCancelRequestControlContentWindowMessage>.SerializeToBytes( msg ), inOwnerId );

            SendMessage( msgInfo );
        }

        #endregion PPT ContentWindow
    }

}
