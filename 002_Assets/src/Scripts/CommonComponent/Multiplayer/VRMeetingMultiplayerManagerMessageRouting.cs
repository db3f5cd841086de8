using System;
using System.Collections.Generic;
using CommonComponent;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Receive side of the VRMeeting multiplayer manager: every reliable room message is routed by its id to the
    /// OnReceive handler that reads it. Also numbers the messages this player sends and keeps the room session data.
    /// </summary>
    public partial class VRMeetingMultiplayerManager
    {
        private int maxCapacity = 0;
        private bool isRoomOpen = true;
        private List<string> acceptedUserIds = new List<string>();
        private int sendMessageSerialNum = 0;
        private Dictionary<int, Action<MessageInfo>> messageRoutes;

        /// <summary>
        /// The serial number of the next message this player sends (1, 2, 3, ...).
        /// </summary>
        public int GetSendMessageSerialNum()
        {
            sendMessageSerialNum++;
            return sendMessageSerialNum;
        }

        protected override void OnReceiveMessage(MessageInfo messageInfo)
        {
            if (messageRoutes == null)
            {
                messageRoutes = new Dictionary<int, Action<MessageInfo>>();
                AddAvatarInteractionMessageRoutes();
                AddHostControlMessageRoutes();
                AddRequestControlMessageRoutes();
                AddPdfAndDraw3DMessageRoutes();
                AddAnnotationAnd3DModelMessageRoutes();
                AddMovieAndPictureMessageRoutes();
                AddSeatAndSlidesMessageRoutes();
                AddContentWindowMessageRoutes();
                AddWebViewMessageRoutes();
            }

            Action<MessageInfo> handler;
            if (messageRoutes.TryGetValue(messageInfo.messageId, out handler))
            {
                handler(messageInfo);
            }
        }

        partial void AddAvatarInteractionMessageRoutes();
        partial void AddHostControlMessageRoutes();
        partial void AddRequestControlMessageRoutes();
        partial void AddPdfAndDraw3DMessageRoutes();
        partial void AddAnnotationAnd3DModelMessageRoutes();
        partial void AddMovieAndPictureMessageRoutes();
        partial void AddSeatAndSlidesMessageRoutes();
        partial void AddContentWindowMessageRoutes();
        partial void AddWebViewMessageRoutes();
    }
}
