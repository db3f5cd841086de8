/*
 * Defines the payloads that players in a shared meeting room send to each other, one class per
 * kind of event: sharing or closing PDFs, web views and screens, 3D and whiteboard drawing, clock
 * cards, high fives, emoji, volume, cursors, room join requests and acknowledgements. Every class
 * derives from VRMeetingMultiplayerBaseMessage and passes the sender player id and serial number
 * to the base constructor, then adds its own public fields. A constructor either copies each
 * argument into a field or sets nothing. When it sets nothing, the sender assigns fields after
 * construction, and any field left unassigned keeps its C# default (false, 0 or null). The classes
 * hold no logic, so the meaning of each field comes from the code that builds and handles the
 * message. Field names and types define the data shape that peers share.
 */
using UnityEngine;
using CommonComponent;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Announces a PDF page on one numbered screen, together with its view offset, zoom and a blob
    /// URL for the file. Several other messages in this file are paired in the same way: one
    /// version names a screen index and another has none.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerSharePdfWithScreenIndexMessage : VRMeetingMultiplayerBaseMessage
    {
        public string filename;
        public string underFolder;
        public int pageIndex;
        /// <summary>
        /// The same three fields, moveX, moveY and scale, make up the whole payload of the scaled
        /// viewer change message. A PDF's offset and zoom therefore travel both with the first
        /// share and in later view updates.
        /// </summary>
        public float moveX;
        public float moveY;
        public float scale;
        public string blobUrl;
        public int screenIndex;

        /// <summary>
        /// The parameter order differs from the field order. The screen index is the third
        /// argument, before the filename, even though its field is declared last. Callers must pass
        /// values in this order or the ints and strings end up in the wrong fields.
        /// </summary>
        public VRMeetingMultiplayerSharePdfWithScreenIndexMessage(string senderPlayerId,
            int serialNum, int inScreenIndex, string inFilename, string inUnderFolder, int inPageIndex,
            float inMoveX, float inMoveY, float inScale,string inBlobUrl) : base(senderPlayerId, serialNum)
        {
            filename = inFilename;
            underFolder = inUnderFolder;
            pageIndex = inPageIndex;
            moveX = inMoveX;
            moveY = inMoveY;
            scale = inScale;
            blobUrl = inBlobUrl;
            screenIndex = inScreenIndex;
        }
    }

    /// <summary>
    /// Carries nothing beyond the base sender id and serial number, so which PDF to unshare is left
    /// to the receiver's own state. The next message is the version that names a screen index.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerUnSharePdfMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerUnSharePdfMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerUnSharePdfWithScreenIndexMessage : VRMeetingMultiplayerBaseMessage
    {
        public int screenIndex;
        public VRMeetingMultiplayerUnSharePdfWithScreenIndexMessage(string senderPlayerId, int serialNum, int screenIndex) : base(senderPlayerId, serialNum)
        {
            this.screenIndex = screenIndex;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerScaledViewerChangeMessage : VRMeetingMultiplayerBaseMessage
    {
        public float moveX;
        public float moveY;
        public float scale;

        public VRMeetingMultiplayerScaledViewerChangeMessage(string senderPlayerId,
            int serialNum, float inMoveX, float inMoveY, float inScale) : base(senderPlayerId, serialNum)
        {
            moveX = inMoveX;
            moveY = inMoveY;
            scale = inScale;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerDraw3DSetDataMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// This field keeps the "in" prefix that other classes use only for constructor parameters.
        /// It is a stored field, so under a field-based serializer this name is also its serialized
        /// key.
        /// </summary>
        public string inData;
        /// <summary>
        /// Stored as an unsigned 64-bit value, so it can never be negative. The constructor copies
        /// it as given and does no conversion.
        /// </summary>
        public ulong utcTime;
        public VRMeetingMultiplayerDraw3DSetDataMessage(string senderPlayerId, int serialNum, string inData, ulong utcTime) : base(senderPlayerId, serialNum)
        {
            this.inData = inData;
            this.utcTime = utcTime;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerDraw3DClearDataMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerDraw3DClearDataMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {

        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerDraw3DDeleteDataMessage : VRMeetingMultiplayerBaseMessage
    {
        public string lineId;
        public VRMeetingMultiplayerDraw3DDeleteDataMessage(string senderPlayerId, int serialNum, string lineId) : base(senderPlayerId, serialNum)
        {
            this.lineId = lineId;
        }
    }

    /// <summary>
    /// Carries no payload. The response class that follows has a constructor that likewise sets
    /// nothing, so its data is assigned afterwards.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerDraw3DLocalErasedRequestMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerDraw3DLocalErasedRequestMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
            
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerDraw3DLocalErasedRespondMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// A single string rather than an array. The constructor never sets it, so it stays null
        /// until the sender assigns it after construction.
        /// </summary>
        public string lineIds;
        public VRMeetingMultiplayerDraw3DLocalErasedRespondMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
            
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerDraw3DPenMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// The constructor sets none of these fields. A message sent without filling them reads as
        /// pen and eraser both closed, an all-zero colour including alpha 0, and activedHand 0.
        /// </summary>
        public bool isPenOpened;
        public bool isEraserOpened;
        /// <summary>
        /// The colour is split into four separate floats rather than stored as a UnityEngine.Color.
        /// Each channel has to be copied in and read out one by one.
        /// </summary>
        public float penColorR;
        public float penColorG;
        public float penColorB;
        public float penColorA;
        public int activedHand;

        public VRMeetingMultiplayerDraw3DPenMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
            
        }
    }
    
    [System.Serializable]
    public class VRMeetingMultiplayerDraw3DPenRequestMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerDraw3DPenRequestMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
            
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerClockCardRequestMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerClockCardRequestMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {

        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerClockCardRespondMessage : VRMeetingMultiplayerBaseMessage
    {
        public string countryName;
        /// <summary>
        /// Because the field is an int, it can only hold whole numbers on the scale the existing
        /// comment gives.
        /// </summary>
        public int utcOffset;    //10 means UTC +10
        /// <summary>
        /// The field initializer runs before the constructor body, so this message and its
        /// world-map subclass start with showTimeInfo true unless the sender clears it.
        /// </summary>
        public bool showTimeInfo = true;

        public VRMeetingMultiplayerClockCardRespondMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {

        }
    }

    //PXM-240123-19692 為了同步新世界地圖的經緯度，弄一個繼承自VRMeetingMultiplayerClockCardRespondMessage的Message
    [System.Serializable]
    public class VRMeetingMultiplayerWorldMapClockCardRespondMessage : VRMeetingMultiplayerClockCardRespondMessage
    {
        /// <summary>
        /// Adds coordinates on top of the inherited country name, UTC offset and showTimeInfo. Both
        /// coordinates default to 0 until assigned, and 0, 0 is also a valid point, so an unset
        /// value looks the same as a real one.
        /// </summary>
        public float longitude;
        public float latitude;
        public VRMeetingMultiplayerWorldMapClockCardRespondMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerClockCardRemoveMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerClockCardRemoveMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {

        }
    }

    /// <summary>
    /// Has no payload. What counts as "all" is decided entirely by whoever handles the message.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerClearAllMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerClearAllMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {

        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerClearBigScreenContentMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerClearBigScreenContentMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {

        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerClearBigScreenContentWithScreenIndexMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// The screen index is copied as given. No check is made for range or for a negative value.
        /// </summary>
        public int screenIndex;
        public VRMeetingMultiplayerClearBigScreenContentWithScreenIndexMessage(string senderPlayerId, int serialNum, int screenIndex) : base(senderPlayerId, serialNum)
        {
            this.screenIndex = screenIndex;
        }
    }
    [System.Serializable]
    public class VRMeetingMultiplayerCurrentStatusRequestMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerCurrentStatusRequestMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {

        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerCurrentStatusResponseMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// The response names one file id and one page index, so it describes a single open
        /// presentation. The request message just above carries nothing beyond the base fields.
        /// </summary>
        public string currentlyOpenedPptFileId;
        public int currentlyOpenedPptPageIndex;
        public VRMeetingMultiplayerCurrentStatusResponseMessage(string senderPlayerId, int serialNum, string currentlyOpenedPptFileId,
            int currentlyOpenedPptPageIndex) : base(senderPlayerId, serialNum)
        {
            this.currentlyOpenedPptFileId = currentlyOpenedPptFileId;
            this.currentlyOpenedPptPageIndex = currentlyOpenedPptPageIndex;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerAvatarPoseStateChangeMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// The pose state is sent as a plain int. Its meaning depends on whatever the receiver maps
        /// these values to.
        /// </summary>
        public int avatarPoseState;
        public VRMeetingMultiplayerAvatarPoseStateChangeMessage(string senderPlayerId, int serialNum, int avatarPoseState) : base(senderPlayerId, serialNum)
        {
            this.avatarPoseState = avatarPoseState;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerCloseScreenMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerCloseScreenMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {

        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerCloseScreenWithScreenIndexMessage : VRMeetingMultiplayerBaseMessage
    {
        public int screenIndex;
        public VRMeetingMultiplayerCloseScreenWithScreenIndexMessage(string senderPlayerId, int serialNum, int screenIndex) : base(senderPlayerId, serialNum)
        {
            this.screenIndex = screenIndex;
        }
    }
    
    [System.Serializable]
    public class VRMeetingMultiplayerCloseExtraScreenMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// Named screenId, not the screenIndex used by the other screen messages. Handlers for this
        /// message must read this exact field name.
        /// </summary>
        public int screenId;
        public VRMeetingMultiplayerCloseExtraScreenMessage(string senderPlayerId, int serialNum, int screenId) : base(senderPlayerId, serialNum)
        {
            this.screenId = screenId;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerCastPDSScreenWithScreenIndexMessage : VRMeetingMultiplayerBaseMessage
    {
        public int screenIndex;
        /// <summary>
        /// The caller supplies this flag alongside the screen index. The constructor does not
        /// compute it.
        /// </summary>
        public bool isOccupiedByRoomCreator;

        public VRMeetingMultiplayerCastPDSScreenWithScreenIndexMessage(string senderPlayerId, int serialNum, int screenIndex, bool inIsOccupiedByRoomCreator) : base(senderPlayerId, serialNum)
        {
            this.screenIndex = screenIndex;
            isOccupiedByRoomCreator = inIsOccupiedByRoomCreator;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexMessage : VRMeetingMultiplayerBaseMessage
    {
        public int screenIndex;
        public VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexMessage(string senderPlayerId, int serialNum, int screenIndex) : base(senderPlayerId, serialNum)
        {
            this.screenIndex = screenIndex;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerSetMovieVolumeMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// Holds a raw float copied without clamping, so whatever range the sender uses reaches the
        /// receiver unchanged. The web view volume message below works the same way.
        /// </summary>
        public float movie01Volume;
        public VRMeetingMultiplayerSetMovieVolumeMessage(string senderPlayerId, int serialNum, float movie01Volume) : base(senderPlayerId, serialNum)
        {
            this.movie01Volume = movie01Volume;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerSetWebViewVolumeMessage : VRMeetingMultiplayerBaseMessage
    {
        public float webView01Volume;
        public VRMeetingMultiplayerSetWebViewVolumeMessage(string senderPlayerId, int serialNum, float webView01Volume) : base(senderPlayerId, serialNum)
        {
            this.webView01Volume = webView01Volume;
        }
    }
    
    [System.Serializable]
    public class VRMeetingMultiplayerWebViewCursorPosMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// The cursor position message and the cursor type message that follows both carry a
        /// syncId. A receiver can use it to tie both updates to the same web view.
        /// </summary>
        public string syncId;
        public float x;
        public float y;
        public VRMeetingMultiplayerWebViewCursorPosMessage(string senderPlayerId, int serialNum, string syncId, float x, float y) : base(senderPlayerId, serialNum)
        {
            this.syncId = syncId;
            this.x = x;
            this.y = y;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerWebViewCursorTypeMessage : VRMeetingMultiplayerBaseMessage
    {
        public string syncId;
        /// <summary>
        /// The cursor type is an int whose values are not defined in this file.
        /// </summary>
        public int type;
        public VRMeetingMultiplayerWebViewCursorTypeMessage(string senderPlayerId, int serialNum, string syncId, int type) : base(senderPlayerId, serialNum)
        {
            this.syncId = syncId;
            this.type = type;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerChangeEnvironmentMessage : VRMeetingMultiplayerBaseMessage
    {
        public string sceneName;
        public VRMeetingMultiplayerChangeEnvironmentMessage(string senderPlayerId, int serialNum, string sceneName) : base(senderPlayerId, serialNum)
        {
            this.sceneName = sceneName;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerAckMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// Holds a second sender id and serial number, apart from the ack's own base sender and
        /// serial. The caller copies these in so the receiver can match the ack to the message it
        /// answers.
        /// </summary>
        public string originalSenderId;
        public int originalSerialNum;
        public VRMeetingMultiplayerAckMessage(string senderPlayerId, int serialNum, string originalSenderId, int originalSerialNum) : base(senderPlayerId, serialNum)
        {
            this.originalSenderId = originalSenderId;
            this.originalSerialNum = originalSerialNum;
        }
    }

    /// <summary>
    /// Carries only the base sender id and serial number. Its arrival is the whole signal.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerAliveMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerAliveMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerShareWebViewMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// These fields are PascalCase, unlike the camelCase fields in every other message here. If
        /// the serializer is field-based, these capitalised names are the keys peers exchange.
        /// </summary>
        public string WebviewId;
        public string Url;
        public string ContentProvider;
        public bool IsLive;
        /// <summary>
        /// PlayTime and IsLive are copied as given. The constructor does not check how they relate
        /// to each other.
        /// </summary>
        public float PlayTime;

        public VRMeetingMultiplayerShareWebViewMessage(string senderPlayerId, int serialNum, string webviewId, string url,
            string contentProvider, bool isLive, float playTime) : base(senderPlayerId, serialNum)
        {
            WebviewId = webviewId;
            Url = url;
            ContentProvider = contentProvider;
            IsLive = isLive;
            PlayTime = playTime;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerUnShareWebViewMessage : VRMeetingMultiplayerBaseMessage
    {
        public string WebviewId;

        public VRMeetingMultiplayerUnShareWebViewMessage(string senderPlayerId, int serialNum, string webviewId) : base(senderPlayerId, serialNum)
        {
            WebviewId = webviewId;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerEnterSubregionMessage : VRMeetingMultiplayerBaseMessage
    {
        public string enterSubregionId;

        public VRMeetingMultiplayerEnterSubregionMessage(string senderPlayerId, int serialNum, string enterSubregionId) : base(senderPlayerId, serialNum)
        {
            this.enterSubregionId = enterSubregionId;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerCheckHighFiveSpeedMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// A UnityEngine.Vector3, so all three speed components travel together. otherHandSide is a
        /// bool, so it can only pick between two sides.
        /// </summary>
        public Vector3 avgInitiatorHandSpeed;
        public bool otherHandSide;

        public VRMeetingMultiplayerCheckHighFiveSpeedMessage(string senderPlayerId, int serialNum, Vector3 avgInitiatorHandSpeed, bool otherHandSide) : base(senderPlayerId, serialNum)
        {
            this.avgInitiatorHandSpeed = avgInitiatorHandSpeed;
            this.otherHandSide = otherHandSide;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerTriggerHighFiveMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// These constants are compile-time values and not instance fields, so they are never part
        /// of a message instance's data. The int effectSize field can still hold any value, because
        /// the constructor does not limit it to 0 or 1.
        /// </summary>
        public const int EFFECT_TYPE_SMALL = 0;
        public const int EFFECT_TYPE_LARGE = 1;
        
        public Vector3 effectPos;
        /// <summary>
        /// The field is spelled effetcRot while the constructor parameter is effectRot. Code that
        /// reads the field, and any serialized key, must use the field's spelling.
        /// </summary>
        public Quaternion effetcRot;
        public int effectSize;

        public VRMeetingMultiplayerTriggerHighFiveMessage(string senderPlayerId, int serialNum, Vector3 effectPos, Quaternion effectRot, int effectSize) : base(senderPlayerId, serialNum)
        {
            this.effectPos = effectPos;
            this.effetcRot = effectRot;
            this.effectSize = effectSize;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerUpdateEmojiStatusMessage : VRMeetingMultiplayerBaseMessage
    {
        public bool isRightHandSpawning;
        public bool isLeftHandSpawning;
        /// <summary>
        /// Emoji types use VRMeeting.Emoji.EmojiType, so both ends must share the same enum
        /// definition for the values to match. The spawning flag and the emoji type for each hand
        /// are independent.
        /// </summary>
        public VRMeeting.Emoji.EmojiType rightHandEmojiType;
        public VRMeeting.Emoji.EmojiType leftHandEmojiType;

        public VRMeetingMultiplayerUpdateEmojiStatusMessage(string senderPlayerId, int serialNum, bool isRightHandSpawning, bool isLeftHandSpawning
            , VRMeeting.Emoji.EmojiType rightHandEmojiType, VRMeeting.Emoji.EmojiType leftHandEmojiType) : base(senderPlayerId, serialNum)
        {
            this.isRightHandSpawning = isRightHandSpawning;
            this.isLeftHandSpawning = isLeftHandSpawning;
            this.rightHandEmojiType = rightHandEmojiType;
            this.leftHandEmojiType = leftHandEmojiType;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerEnableScreenCaptureMessage : VRMeetingMultiplayerBaseMessage
    {
        public bool isEnable;

        public VRMeetingMultiplayerEnableScreenCaptureMessage(string senderPlayerId, int serialNum, bool isEnable) : base(senderPlayerId, serialNum)
        {
            this.isEnable = isEnable;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerWhiteboardPenMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// This class has the same fields as the 3D drawing pen message, and its constructor
        /// likewise sets none of them. Unset values default to false and 0 in the same way.
        /// </summary>
        public bool isPenOpened;
        public bool isEraserOpened;
        public float penColorR;
        public float penColorG;
        public float penColorB;
        public float penColorA;
        public int activedHand;
        
        public VRMeetingMultiplayerWhiteboardPenMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
            
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerWhiteboardPenRequestMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerWhiteboardPenRequestMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
            
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerWhiteboardLineDataMessage : VRMeetingMultiplayerBaseMessage
    {
        public string lineData;
        /// <summary>
        /// isSyncData is a flag sent next to the line data string. The string is copied as given
        /// and never parsed here.
        /// </summary>
        public bool isSyncData;

        public VRMeetingMultiplayerWhiteboardLineDataMessage(string senderPlayerId, int serialNum, string lineData
            , bool isSyncData) : base(senderPlayerId, serialNum)
        {
            this.lineData = lineData;
            this.isSyncData = isSyncData;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerWhiteboardDeleteLineMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// Boards are identified by a long, while the line is identified by a string. This matches
        /// the assign message below, which pairs string line ids with long assigned ids.
        /// </summary>
        public long boardId;
        public string lineId;

        public VRMeetingMultiplayerWhiteboardDeleteLineMessage(string senderPlayerId, int serialNum, long boardId, string lineId) : base(senderPlayerId, serialNum)
        {
            this.boardId = boardId;
            this.lineId = lineId;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerWhiteboardClearCanvasMessage : VRMeetingMultiplayerBaseMessage
    {
        public long boardId;
        /// <summary>
        /// isStart and isSucc are independent bools, so all four combinations can be sent. Nothing
        /// here restricts which pairs are meaningful.
        /// </summary>
        public bool isStart;
        public bool isSucc;

        public VRMeetingMultiplayerWhiteboardClearCanvasMessage(string senderPlayerId, int serialNum, long boardId
            , bool isStart, bool isSucc) : base(senderPlayerId, serialNum)
        {
            this.boardId = boardId;
            this.isStart = isStart;
            this.isSucc = isSucc;
        }
    }
    
    [System.Serializable]
    public class VRMeetingMultiplayerWhiteboardAssignLineIdMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// The constructor stores the array references it is given, not copies, so later changes to
        /// the caller's arrays also change this message. It accepts arrays of any length, or null,
        /// for either field.
        /// </summary>
        public string[] lineIds;
        public long[] assignedIds;

        public VRMeetingMultiplayerWhiteboardAssignLineIdMessage(string senderPlayerId, int serialNum, string[] lineIds, long[] assignedIds) : base(senderPlayerId, serialNum)
        {
            this.lineIds = lineIds;
            this.assignedIds = assignedIds;
        }
    }
    
    [System.Serializable]
    public class VRMeetingMultiplayerUserJoinResponseRoomMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// The user id names the requester being answered, apart from the base sender id of whoever
        /// replies. accept carries the decision.
        /// </summary>
        public string userId;
        public bool accept;

        public VRMeetingMultiplayerUserJoinResponseRoomMessage(string senderPlayerId, int serialNum, string userId, bool accept) : base(senderPlayerId, serialNum)
        {
            this.userId = userId;
            this.accept = accept;
        }
    }
    
    [System.Serializable]
    public class VRMeetingMultiplayerUserJoinRoomRequestMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// The join request carries both an id and a display name. The cancel message below carries
        /// only the id.
        /// </summary>
        public string userId;
        public string userName;
        
        public VRMeetingMultiplayerUserJoinRoomRequestMessage(string senderPlayerId, int serialNum, string userId, string userName) : base(senderPlayerId, serialNum)
        {
            this.userId = userId;
            this.userName = userName;
        }
    }
    
    [System.Serializable]
    public class VRMeetingMultiplayerCancelUserJoinRoomRequestMessage : VRMeetingMultiplayerBaseMessage
    {
        public string userId;
        
        public VRMeetingMultiplayerCancelUserJoinRoomRequestMessage(string senderPlayerId, int serialNum, string userId) : base(senderPlayerId, serialNum)
        {
            this.userId = userId;
        }
    }

    [System.Serializable]
    public class VRMeetingMultiplayerUpdateMeetingRoomPermanetMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// The class name is used as written. The bool is copied from the inPermanent parameter.
        /// </summary>
        public bool permanent;
        
        public VRMeetingMultiplayerUpdateMeetingRoomPermanetMessage(string senderPlayerId, int serialNum, bool inPermanent) : base(senderPlayerId, serialNum)
        {
            this.permanent = inPermanent;
        }
    }
}
