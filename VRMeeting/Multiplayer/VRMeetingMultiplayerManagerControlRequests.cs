using CommonComponent;
using CommonComponent.Multiplayer;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SpatialTracking;
using VRMeeting;
using VRMeeting.Multiplayer;
//using DG.Tweening;
//using TriLib;
//using CommonComponent.Utils;
//using SimpleFileBrowser;
//using ZXing;
//using LightBuzz.Jpeg;
#if UNITY_ANDROID || UNITY_EDITOR
using Assets.Plugins.OpenVR.Scripts;
#endif
using VRMeeting.Events;
//using VRMeeting.DataModel;
using VRMeeting.Events.Multiplayer;

namespace VRMeeting.Multiplayer
{
    public partial class VRMeetingMultiplayerManager : MultiplayerManager
    {
        /// <summary>
        /// 收管理者取消要求控制Pinned Display Screen的訊息
        /// </summary>
        /// <param name="inMsgInfo"></param>
        public void OnReceivePDSCancelRequestControlContentWindowMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerPDSCancelRequestControlContentWindowMessage msg = SerializationHelper<VRMeetingMultiplayerPDSCancelRequestControlContentWindowMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceivePDSUnrequestControlContentWindowMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum);

            EventBus.TriggerEvent(new VRMeetingMultiplayerCancelRequestControlContentWindowEvent(msg.senderPlayerId, msg.guid, msg.requesterId));

        }

        /// <summary>
        /// 傳送主持人同意某個使用者要求Pinned Display Sceen控制權的訊息
        /// </summary>
        /// <param name="inGuid"></param>
        /// <param name="inOwnerId"></param>
        /// <param name="inRequesterId"></param>
        public void SendPDSAcceptRequestControlContentWindowMessage(string inGuid, string inOwnerId, string inRequesterId)
        {
            VRMeetingMultiplayerPDSAcceptRequestControlContentWindowMessage msg =
                new VRMeetingMultiplayerPDSAcceptRequestControlContentWindowMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                        GetSendMessageSerialNum(),
                                        inGuid,
                                        inRequesterId);
            Debug.Log("[VRMeetingMultiplayerManager][SendPDSAcceptRequestControlContentWindowMessage] Sender: " +
               VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum +
                ", GUID : " + inGuid + ", owner id : " + inOwnerId + ", requester id : " + inRequesterId);

            MessageInfo msgInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_PDS_ACCEPT_REQUEST_CONTROL_CONTENT_WINDOW,
                SerializationHelper<VRMeetingMultiplayerPDSAcceptRequestControlContentWindowMessage>.SerializeToBytes(msg), inRequesterId);

            this.SendMessage(msgInfo);
        }

        /// <summary>
        /// 收到主持人同意某個使用者要求Pinned Display Sceen控制權的訊息
        /// </summary>
        /// <param name="inMsgInfo"></param>
        private void OnReceivePDSAcceptRequestControlContentWindowMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerPDSAcceptRequestControlContentWindowMessage msg = SerializationHelper<VRMeetingMultiplayerPDSAcceptRequestControlContentWindowMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceivePDSAcceptRequestControlContentWindowMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum);

            EventBus.TriggerEvent(new VRMeetingMultiplayerAcceptRequestControlContentWindowEvent(msg.senderPlayerId, msg.guid,msg.requesterId));
        }

        /// <summary>
        /// 傳送主持人拒絕某個使用者要求Pinned Display Sceen控制權的訊息
        /// </summary>
        /// <param name="inGuid"></param>
        /// <param name="inOwnerId"></param>
        /// <param name="inRequesterId"></param>
        /// <param name="inReason"></param>
        public void SendPDSRejectRequestControlContentWindowMessage(string inGuid, string inOwnerId, string inRequesterId, string inReason)
        {
            VRMeetingMultiplayerPDSRejectRequestControlContentWindowMessage msg =
                 new VRMeetingMultiplayerPDSRejectRequestControlContentWindowMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                         GetSendMessageSerialNum(),
                                         inGuid,
                                         inRequesterId,
                                         inReason);
            Debug.Log("[VRMeetingMultiplayerManager][SendPDSRejectRequestControlContentWindowMessage] Sender: " +
               VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum +
                ", GUID : " + inGuid + ", owner id : " + inOwnerId + ", requester id : " + inRequesterId + ", reason : " + inReason);

            MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS, (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_PDS_REJECT_REQUEST_CONTROL_CONTENT_WINDOW,
                SerializationHelper<VRMeetingMultiplayerPDSRejectRequestControlContentWindowMessage>.SerializeToBytes(msg), "");

            this.SendMessage(msgInfo);
        }

        /// <summary>
        /// 收到主持人拒絕某個使用者要求Pinned Display Sceen控制權的訊息
        /// </summary>
        /// <param name="inMsgInfo"></param>
        private void OnReceivePDSRejectRequestControlContentWindowMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerPDSRejectRequestControlContentWindowMessage msg = SerializationHelper<VRMeetingMultiplayerPDSRejectRequestControlContentWindowMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceivePDSRejectRequestControlContentWindowMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum);

            EventBus.TriggerEvent(new VRMeetingMultiplayerRejectRequestControlContentWindowEvent(msg.senderPlayerId, msg.guid, msg.requesterId, msg.reason));
        }

        /// <summary>
        /// 傳送主持人告知欲控制Pinned Display Sceen的使用者處於正在等待排程的狀態的訊息
        /// </summary>
        /// <param name="inGuid"></param>
        /// <param name="inRequesterId"></param>
        public void SendPDSUnderRequestingControlContentWindowMessage(string inGuid ,string inRequesterId)
        {
            VRMeetingMultiplayerPDSUnderRequestingControlContentWindowMessage msg =
                new VRMeetingMultiplayerPDSUnderRequestingControlContentWindowMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                        GetSendMessageSerialNum(),
                                        inGuid);
            Debug.Log("[VRMeetingMultiplayerManager][SendPDSUnderRequestingControlContentWindowMessage] Sender: " +
               VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum +
                ", GUID : " + inGuid + ", requester id : " + inRequesterId);

            MessageInfo msgInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_PDS_UNDER_REQUESTING_CONTROL_CONTENT_WINDOW,
                SerializationHelper<VRMeetingMultiplayerPDSUnderRequestingControlContentWindowMessage>.SerializeToBytes(msg), inRequesterId);

            this.SendMessage(msgInfo);
        }

        /// <summary>
        /// 收到主持人告知欲控制Pinned Display Sceen的使用者處於正在等待排程的狀態的訊息
        /// </summary>
        /// <param name="inMsgInfo"></param>
        private void OnReceivePDSUnderRequestingControlContentWindowMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerPDSUnderRequestingControlContentWindowMessage msg = SerializationHelper<VRMeetingMultiplayerPDSUnderRequestingControlContentWindowMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceivePDSUnderRequestingControlContentWindowMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum);

            EventBus.TriggerEvent(new VRMeetingMultiplayerUnderRequestingControlContentWindowEvent(msg.senderPlayerId,msg.guid));
        }

        /// <summary>
        /// 傳送Pinned Display Screen數據改變請求的訊息
        /// </summary>
        public void SendPDSAskToRefreshPublishedContentWindowDataMessage()
        {
            VRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataMessage msg =
                new VRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                        GetSendMessageSerialNum());
            Debug.Log("[VRMeetingMultiplayerManager][SendPDSAskToRefreshPublishedContentWindowDataMessage] Sender: " +
               VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum);

            MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS, (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_PDS_ASK_TO_REFRESH_PUBLISHED_CONTENT_WINDOW_DATA,
                SerializationHelper<VRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataMessage>.SerializeToBytes(msg), "");

            this.SendMessage(msgInfo);
        }

        /// <summary>
        /// 收到Pinned Display Screen數據改變請求的訊息
        /// </summary>
        /// <param name="inMsgInfo"></param>
        private void OnReceiveSendPDSAskToRefreshPublishedContentWindowDataMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataMessage msg = SerializationHelper<VRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveSendPDSAskToRefreshPublishedContentWindowDataMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum);

            EventBus.TriggerEvent(new VRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataEvent(msg.senderPlayerId));
        }

        /// <summary>
        /// 傳送要求控制3D模型的訊息
        /// </summary>
        /// <param name="inModelId"></param>
        /// <param name="inOwnerId"></param>
        /// <param name="inRequesterId"></param>
        public void Send3DModelRequestControlContentWindowMessage(long inModelId, string inOwnerId, string inRequesterId)
        {
            VRMeetingMultiplayer3DModelRequestControlMessage msg =
                new VRMeetingMultiplayer3DModelRequestControlMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                        GetSendMessageSerialNum(),
                                        inModelId,
                                        inRequesterId);
            Debug.Log("[VRMeetingMultiplayerManager][Send3DModelRequestControlContentWindowMessage] Sender: " +
               VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum +
                ", GUID : " + inModelId + ", owner id : " + inOwnerId + ", requester id : " + inRequesterId);

            MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS, (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_3DMODEL_Request_CONTROL,
                SerializationHelper<VRMeetingMultiplayer3DModelRequestControlMessage>.SerializeToBytes(msg), "");

            this.SendMessage(msgInfo);
        }
        /// <summary>
        /// 收到要求控制3D模型的訊息
        /// </summary>
        /// <param name="inMsgInfo"></param>
        private void OnReceive3DModelRequestControlContentWindowMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayer3DModelRequestControlMessage msg = SerializationHelper<VRMeetingMultiplayer3DModelRequestControlMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceive3DModelRequestControlContentWindowMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum);

            EventBus.TriggerEvent(new VRMeetingMultiplayerRequestControl3DModelEvent(msg.senderPlayerId, msg.modelId, msg.requesterId));
        }
        /// <summary>
        /// 傳送取消要求控制3D模型的訊息
        /// </summary>
        /// <param name="inModelId"></param>
        /// <param name="inOwnerId"></param>
        /// <param name="inRequesterId"></param>
        public void Send3DModelUnrequestControlMessage(long inModelId, string inOwnerId, string inRequesterId)
        {
            VRMeetingMultiplayer3DModelUnRequestControlMessage msg =
                new VRMeetingMultiplayer3DModelUnRequestControlMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                        GetSendMessageSerialNum(),
                                        inModelId,
                                        inRequesterId);
            Debug.Log("[VRMeetingMultiplayerManager][Send3DModelUnrequestControlMessage] Sender: " +
               VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum
                 + ", ModelId : " + inModelId + ", owner id : " + inOwnerId + ", requester id : " + inRequesterId);

            MessageInfo msgInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_3DMODEL_UNREQUEST_CONTROL,
                SerializationHelper<VRMeetingMultiplayer3DModelUnRequestControlMessage>.SerializeToBytes(msg), inOwnerId);

            this.SendMessage(msgInfo);
        }
        /// <summary>
        /// 收到取消要求控制3D模型的訊息
        /// </summary>
        /// <param name="inMsgInfo"></param>
        private void OnReceive3DModelUnrequestControlMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayer3DModelUnRequestControlMessage msg = SerializationHelper<VRMeetingMultiplayer3DModelUnRequestControlMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceive3DModelUnrequestControlMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum);

            EventBus.TriggerEvent(new VRMeetingMultiplayerUnRequestControl3DModelEvent(msg.senderPlayerId, msg.modelId, msg.unRequesterId));
        }

        /// <summary>
        /// 傳送主持人傳送拒絕要求控制3D模型
        /// </summary>
        /// <param name="inModelId"></param>
        /// <param name="inOwnerId"></param>
        /// <param name="inRequesterId"></param>
        /// <param name="inReason"></param>
        public void Send3DModelRejectRequestControlMessage(long inModelId, string inOwnerId, string inRequesterId, string inReason)
        {
            VRMeetingMultiplayer3DModelRejectRequestControlMessage msg =
                 new VRMeetingMultiplayer3DModelRejectRequestControlMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                         GetSendMessageSerialNum(),
                                         inModelId,
                                         inRequesterId,
                                         inReason);
            Debug.Log("[VRMeetingMultiplayerManager][Send3DModelRejectRequestControlMessage] Sender: " +
               VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum +
                ", modelID : " + inModelId + ", owner id : " + inOwnerId + ", requester id : " + inRequesterId + ", reason : " + inReason);

            MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS, (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_3DMODEL_REJECT_REQUEST_CONTROL,
                SerializationHelper<VRMeetingMultiplayer3DModelRejectRequestControlMessage>.SerializeToBytes(msg), "");

            this.SendMessage(msgInfo);
        }
        /// <summary>
        /// 收到主持人拒絕要求控制3D模型
        /// </summary>
        /// <param name="inMsgInfo"></param>
        private void OnReceive3DModelRejectRequestControlMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayer3DModelRejectRequestControlMessage msg = SerializationHelper<VRMeetingMultiplayer3DModelRejectRequestControlMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceive3DModelRejectRequestControlMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum);

            EventBus.TriggerEvent(new VRMeetingMultiplayerRejectRequestControl3DModelEvent(msg.senderPlayerId, msg.modelId, msg.requesterId, msg.reason));
        }

        /// <summary>
        /// 傳送主持人傳送同意要求控制3D模型
        /// </summary>
        /// <param name="inModelId"></param>
        /// <param name="inOwnerId"></param>
        /// <param name="inRequesterId"></param>
        public void Send3DModelAcceptRequestControlMessage(long inModelId, string inOwnerId, string inRequesterId)
        {
            VRMeetingMultiplayer3dModelAcceptRequestControlMessage msg =
                new VRMeetingMultiplayer3dModelAcceptRequestControlMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                        GetSendMessageSerialNum(),
                                        inModelId,
                                        inRequesterId);
            Debug.Log("[VRMeetingMultiplayerManager][Send3DModelAcceptRequestControlMessage] Sender: " +
               VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum +
                ", GUID : " + inModelId + ", owner id : " + inOwnerId + ", requester id : " + inRequesterId);

            MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS, (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_3DMODEL_ACCEPT_REQUEST_CONTROL,
                SerializationHelper<VRMeetingMultiplayer3dModelAcceptRequestControlMessage>.SerializeToBytes(msg), "");

            this.SendMessage(msgInfo);
        }
        /// <summary>
        /// 收到主持人同意要求控制3D模型
        /// </summary>
        /// <param name="inMsgInfo"></param>
        private void OnReceive3DModelAcceptRequestControlMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayer3dModelAcceptRequestControlMessage msg = SerializationHelper<VRMeetingMultiplayer3dModelAcceptRequestControlMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceive3DModelAcceptRequestControlMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum);

            EventBus.TriggerEvent(new VRMeetingMultiplayerAcceptRequestControl3dModelEvent(msg.senderPlayerId, msg.modelId, msg.requesterId));
        }

        /// <summary>
        /// 傳送管理者告知欲要求控制3D模型的使用者處於正在等待排程的狀態的訊息
        /// </summary>
        /// <param name="inModelId"></param>
        /// <param name="inRequesterId"></param>
        public void SendUnderRequestingControl3DModelMessage(long inModelId, string inRequesterId)
        {
            VRMeetingMultiplayerUnderRequestingControl3DModelMessage msg =
               new VRMeetingMultiplayerUnderRequestingControl3DModelMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                       GetSendMessageSerialNum(), inModelId);
            Debug.Log("[VRMeetingMultiplayerManager][SendUnderRequestingControl3DModelMessage] Sender: " +
               VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum +
                ", modelId : " + inModelId + ", requester id : " + inRequesterId);

            MessageInfo msgInfo = new MessageInfo(NetworkTargets.SPECIFIC_PLAYER, (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_UNDER_REQUESTING_3DMODEL_CONTROL_CONTENT_WINDOW,
            SerializationHelper<VRMeetingMultiplayerUnderRequestingControl3DModelMessage>.SerializeToBytes(msg), inRequesterId);

            this.SendMessage(msgInfo);
        }
        /// <summary>
        /// 收管理者告知欲要求控制3D模型的使用者處於正在等待排程的狀態的訊息
        /// </summary>
        /// <param name="inMsgInfo"></param>
        private void OnReceiveUnderRequestingControl3DModelMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerUnderRequestingControl3DModelMessage msg = SerializationHelper<VRMeetingMultiplayerUnderRequestingControl3DModelMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveUnderRequestingControl3DModelMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum);

            EventBus.TriggerEvent(new VRMeetingMultiplayerUnderRequestingControl3DModelEvent(msg.senderPlayerId,msg.modelId));
        }


        /// <summary>
        /// 傳送3D模型數據改變請求的訊息
        /// </summary>
        public void SendAskToRefresh3DModelDataMessage()
        {
            VRMeetingMultiplayer3DModelAskToRefreshDataMessage msg =
                new VRMeetingMultiplayer3DModelAskToRefreshDataMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                        GetSendMessageSerialNum());
            Debug.Log("[VRMeetingMultiplayerManager][SendAskToRefresh3DModelDataMessage] Sender: " +
               VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum);

            MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS, (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_3DMODEL_ASK_TO_REFRESH_DATA,
                SerializationHelper<VRMeetingMultiplayer3DModelAskToRefreshDataMessage>.SerializeToBytes(msg), "");

            this.SendMessage(msgInfo);
        }

        /// <summary>
        /// 收到3D模型數據改變請求的訊息
        /// </summary>
        /// <param name="inMsgInfo"></param>
        private void OnReceiveSendAskToRefresh3DModelDataMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayer3DModelAskToRefreshDataMessage msg = SerializationHelper<VRMeetingMultiplayer3DModelAskToRefreshDataMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveSendAskToRefresh3DModelDataMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum);

            EventBus.TriggerEvent(new VRMeetingMultiplayerAskToRefresh3DModelDataEvent(msg.senderPlayerId));
        }

        /// <summary>
        /// 傳送取消要求控制3D模型的訊息
        /// </summary>
        /// <param name="inModelId"></param>
        /// <param name="inOwnerId"></param>
        /// <param name="inRequesterId"></param>
        public void Send3DModelCancelRequestControlMessage(long inModelId, string inOwnerId, string inRequesterId)
        {
           VRMeetingMultiplayer3DModelCancelRequestControlMessage msg =
               new VRMeetingMultiplayer3DModelCancelRequestControlMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                       GetSendMessageSerialNum(), inModelId, inRequesterId);
            Debug.Log("[VRMeetingMultiplayerManager][Send3DModelCancelRequestControlMessage] Sender: " +
               VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum
                 + ", ModelId : " + inModelId + ", owner id : " + inOwnerId + ", requester id : " + inRequesterId);

            MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS, (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_3DMODEL_CANCEL_REQUEST_CONTROL,
                SerializationHelper<VRMeetingMultiplayer3DModelCancelRequestControlMessage>.SerializeToBytes(msg), inOwnerId);

            this.SendMessage(msgInfo);
        }
        /// <summary>
        /// 收到取消要求控制3D模型的訊息
        /// </summary>
        /// <param name="inMsgInfo"></param>
        public void OnReceive3DModelCancelRequestControlMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayer3DModelCancelRequestControlMessage msg = SerializationHelper<VRMeetingMultiplayer3DModelCancelRequestControlMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceive3DModelCancelRequestControlMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum);

            EventBus.TriggerEvent(new VRMeetingMultiplayerCancelRequestControl3DModelEvent(msg.senderPlayerId, msg.modelId, msg.requesterId));
        }

        /// <summary>
        /// 發送Host要求關閉所有人麥克風訊息
        /// </summary>
        /// <param name="inSlaveUserId"></param>
        /// <param name="inMute"></param>
        public void SendHostControlMuteAllMessage(string inSlaveUserId ,bool inMute)
        {
            VRMeetingMultiplayerHostControlMuteUserMessage msg =
               new VRMeetingMultiplayerHostControlMuteUserMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                       GetSendMessageSerialNum(),
                                       inSlaveUserId,
                                       inMute);
            Debug.Log("[VRMeetingMultiplayerManager][SendHostControlMuteAllMessage] Sender: " +
               VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum + ", mute : " + inMute);

            MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS,
                (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_SINGLE_USER_HOST_CONTROL_MUTE,
                  SerializationHelper<VRMeetingMultiplayerHostControlMuteUserMessage>.SerializeToBytes(msg), "");

            this.SendMessage(msgInfo);
        }
        /// <summary>
        /// 發送Host要求關閉所有人Teleport訊息
        /// </summary>
        /// <param name="inSlaveUserId"></param>
        /// <param name="inLock"></param>
        public void SendHostControlLockTeleportAllMessage(string inSlaveUserId ,bool inLock)
        {
            VRMeetingMultiplayerHostControlLockTeleportUserMessage msg = 
               new VRMeetingMultiplayerHostControlLockTeleportUserMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                       GetSendMessageSerialNum(),
                                       inSlaveUserId,
                                       inLock);
            Debug.Log("[VRMeetingMultiplayerManager][SendHostControlLockTeleportAllMessage] Sender: " +
               VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum + ", lock : " + inLock);

            MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS,
                              (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_SINGLE_USER_HOST_CONTROL_LOCK_TELEPORT,
                 SerializationHelper<VRMeetingMultiplayerHostControlLockTeleportUserMessage>.SerializeToBytes(msg), "");

            this.SendMessage(msgInfo);
        }
        /// <summary>
        /// 發送Host要求關閉所有人分享內容訊息
        /// </summary>
        /// <param name="inSlaveUserId"></param>
        /// <param name="inLock"></param>
        public void SendHostControlLockShareAllMessage(string inSlaveUserId ,bool inLock)
        {
            VRMeetingMultiplayerHostControlLockShareUserMessage msg =
               new VRMeetingMultiplayerHostControlLockShareUserMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                       GetSendMessageSerialNum()
                                       ,inSlaveUserId,
                                       inLock);
            Debug.Log("[VRMeetingMultiplayerManager][SendHostControlLockShareAllMessage] Sender: " +
               VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum + ", lock : " + inLock);

            MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS,
                (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_SINGLE_USER_HOST_CONTROL_LOCK_SHARE,
                SerializationHelper<VRMeetingMultiplayerHostControlLockShareUserMessage>.SerializeToBytes(msg), "");

            this.SendMessage(msgInfo);
        }

        /// <summary>
        /// 發送Host要求鎖定虛擬人物入座訊息
        /// </summary>
        /// <param name="inSlaveUserId"></param>
        /// <param name="inLock"></param>
        public void SendHostControlLockToSeatAllMessage(string inSlaveUserId, bool inLock)
        {
            VRMeetingMultiplayerHostControlLockToSeatUserMessage msg =
               new VRMeetingMultiplayerHostControlLockToSeatUserMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                       GetSendMessageSerialNum()
                                       , inSlaveUserId,
                                       inLock);
            Debug.Log("[VRMeetingMultiplayerManager][SendHostControlLockToSeatAllMessage] Sender: " +
               VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum + ", lock : " + inLock);

            MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS,
                 (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_SINGLE_USER_HOST_CONTROL_LOCK_TO_SEAT,
                 SerializationHelper<VRMeetingMultiplayerHostControlLockToSeatUserMessage>.SerializeToBytes(msg), "");

            this.SendMessage(msgInfo);
        }
        /// <summary>
        /// Host要求關閉單個人麥克風訊息
        /// </summary>
        /// <param name="inSlavePlayerId"></param>
        /// <param name="inMute"></param>
        public void SendHostControlMuteSingleUserMessage(string inSlavePlayerId, bool inMute)
        {
            VRMeetingMultiplayerHostControlMuteUserMessage msg =
               new VRMeetingMultiplayerHostControlMuteUserMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                       GetSendMessageSerialNum(),
                                       inSlavePlayerId,
                                       inMute);
            Debug.Log("[VRMeetingMultiplayerManager][SendHostControlMuteSingleUserMessage] Sender: " +
               VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum + ", mute : " + inMute);

            MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS,
                              (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_SINGLE_USER_HOST_CONTROL_MUTE,
                           SerializationHelper<VRMeetingMultiplayerHostControlMuteUserMessage>.SerializeToBytes(msg)
                         , inSlavePlayerId); //按照協定要求

            this.SendMessage(msgInfo);
        }
        /// <summary>
        /// 接收Host要求關閉單個人麥克風
        /// </summary>
        /// <param name="inMsgInfo"></param>
        private void OnReceiveHostControlMuteSingleUserMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerHostControlMuteUserMessage msg =
                SerializationHelper<VRMeetingMultiplayerHostControlMuteUserMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveHostControlMuteSingleUserMessage] Sender: " +
                msg.senderPlayerId + ", serialNum: " + msg.serialNum);

            EventBus.TriggerEvent(new VRMeeting.Events.Multiplayer.HostControl.VRMeetingMultiplayerHostControlBeRequestMuteEvent(msg.senderPlayerId,
                                                                                                                                     msg.SlaveUserId,
                                                                                                                                     msg.Mute));
        }

        /// <summary>
        /// 發送Host要求關閉單個人Teleport訊息
        /// </summary>
        /// <param name="inSlavePlayerId"></param>
        /// <param name="inLock"></param>
        public void SendHostControlLockTeleportSingleUserMessage(string inSlavePlayerId, bool inLock)
        {
            VRMeetingMultiplayerHostControlLockTeleportUserMessage msg =
               new VRMeetingMultiplayerHostControlLockTeleportUserMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                       GetSendMessageSerialNum(), inSlavePlayerId,
                                       inLock);
            Debug.Log("[VRMeetingMultiplayerManager][SendHostControlLockTeleportSingleUserMessage] Sender: " +
               VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum + ", lock : " + inLock);

            MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS,
                                     (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_SINGLE_USER_HOST_CONTROL_LOCK_TELEPORT,
                                  SerializationHelper<VRMeetingMultiplayerHostControlLockTeleportUserMessage>.SerializeToBytes(msg), inSlavePlayerId); //按照協定要求
            this.SendMessage(msgInfo);
        }
        /// <summary>
        /// 接收 Host要求關閉單個人Teleport
        /// </summary>
        /// <param name="inMsgInfo"></param>
        private void OnReceiveHostControlLockTeleportSingleUserMessage(MessageInfo inMsgInfo)
        {
            VRMeetingMultiplayerHostControlLockTeleportUserMessage msg = SerializationHelper<VRMeetingMultiplayerHostControlLockTeleportUserMessage>.DeserializeFromBytes(inMsgInfo.data);
            Debug.Log("[VRMeetingMultiplayerManager][OnReceiveHostControlLockTeleportSingleUserMessage] Sender: " + msg.senderPlayerId + ", serialNum: " + msg.serialNum);

            EventBus.TriggerEvent(new VRMeeting.Events.Multiplayer.HostControl.VRMeetingMultiplayerHostControlBeRequestLockTeleportEvent(msg.senderPlayerId, msg.SlaveUserId, msg.Lock));
        }

        /// <summary>
        /// 發送Host要求關閉單個人ShareContent訊息
        /// </summary>
        /// <param name="inSlavePlayerId"></param>
        /// <param name="inLock"></param>
        public void SendHostControlLockShareSingleUserMessage(string inSlavePlayerId, bool inLock)
        {
            VRMeetingMultiplayerHostControlLockShareUserMessage msg =
               new VRMeetingMultiplayerHostControlLockShareUserMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                       GetSendMessageSerialNum(),
                                       inSlavePlayerId,
                                       inLock);
            Debug.Log("[VRMeetingMultiplayerManager][SendHostControlLockShareSingleUserMessage] Sender: " +
               VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + msg.serialNum + ", lock : " + inLock);

            MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS,
                  (int)MultiplayerNetworkTransmissionProtocols.VRMEETING_SINGLE_USER_HOST_CONTROL_LOCK_SHARE,
                  SerializationHelper<VRMeetingMultiplayerHostControlLockShareUserMessage>.SerializeToBytes(msg), inSlavePlayerId); //按照協定要求

            this.SendMessage(msgInfo);
        }
    }
}
