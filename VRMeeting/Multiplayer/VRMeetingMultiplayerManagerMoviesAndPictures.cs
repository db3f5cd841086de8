/*
 * Sends and receives the multiplayer messages that open, control and close shared media in a
 * meeting room: presentations, movies streamed over RTSP or HLS, and pictures. Each Send method
 * builds a message stamped with the local user's profile id and a fresh serial number from
 * GetSendMessageSerialNum, serializes it with SerializationHelper and passes it to SendMessage
 * with an int MessageType code. After sending, most of them also update the locally saved media
 * state through the Save and Clean state methods. Each OnReceive handler deserializes the bytes
 * with the message type that goes with its code and raises a matching EventBus event for the rest
 * of the app to act on. The plain variants carry no screen, so their receivers report screen 0;
 * the WithScreenIndex variants carry the target screen in the message.
 */
using System.Collections.Generic;
using CommonComponent;
using CommonComponent.Multiplayer;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
//using Oculus.Avatar;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.UI;
using static VRMeeting.Events.UI.FileOpUiEvents;
using VRMeeting.Data;

namespace VRMeeting.Multiplayer
{
	public partial class VRMeetingMultiplayerManager : MultiplayerManager
	{
		#region Method

		/// <summary>
		/// The deserialized message is used only for logging; nothing from it reaches the raised
		/// event.
		/// </summary>
		void OnReceiveUnSharePptHlsMessage(MessageInfo inMsgInfo)
		{
			VRMeetingMultiplaterUnsharePptHlsMessage closePptHlsMessageNotify = SerializationHelper<VRMeetingMultiplaterUnsharePptHlsMessage>.DeserializeFromBytes(inMsgInfo.data);
			Debug.Log("[VRMeetingMultiplayerManager][OnReceiveUnSharePptHlsMessage] Sender: " + closePptHlsMessageNotify.senderPlayerId + 
				", serialNum: " + closePptHlsMessageNotify.serialNum);
			// This message type carries no screen index, so the event always targets screen 0.
			EventBus.TriggerEvent(new UnsharePptHlsEvent(0));
		}

		/// <summary>
		/// Unlike the close senders below, this method only sends and does not clear any locally
		/// saved state.
		/// </summary>
		public void SendUnSharePptHlsWithScreenIndexMessage(CommonComponent.NetworkTargets networkTargets, int screenIndex)
		{
			// Every Send call takes one serial number, so building a message consumes one even if
			// sending later fails.
			VRMeetingMultiplayerUnSharePptHlsWithScreenIndexMessage unsharePptMessage = new VRMeetingMultiplayerUnSharePptHlsWithScreenIndexMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(), screenIndex);
			Debug.Log("[VRMeetingMultiplayerManager][SendUnSharePptHlsWithScreenIndexMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id +
				", serialNum: " + unsharePptMessage.serialNum);
			// The int code travels with the bytes, and the receiver must deserialize with the
			// message type paired with that code, as the OnReceive handlers here do.
			MessageInfo msgInfo = new MessageInfo(networkTargets, (int)CommonComponent.Multiplayer.API.MessageType.ClosePptHlsWithScreenIndex, SerializationHelper<VRMeetingMultiplayerUnSharePptHlsWithScreenIndexMessage>.SerializeToBytes(unsharePptMessage));
			SendMessage(msgInfo);
		}

		void OnReceiveUnSharePptHlsWithScreenIndexMessage(MessageInfo inMsgInfo)
		{
			VRMeetingMultiplayerUnSharePptHlsWithScreenIndexMessage closePptHlsMessageNotify = SerializationHelper<VRMeetingMultiplayerUnSharePptHlsWithScreenIndexMessage>.DeserializeFromBytes(inMsgInfo.data);
			Debug.Log("[VRMeetingMultiplayerManager][OnReceiveUnSharePptHlsWithScreenIndexMessage] Sender: " + closePptHlsMessageNotify.senderPlayerId +
				", serialNum: " + closePptHlsMessageNotify.serialNum +
				", screenIndex:" + closePptHlsMessageNotify.screenIndex);
			EventBus.TriggerEvent(new UnsharePptHlsEvent(closePptHlsMessageNotify.screenIndex));
		}

		/// <summary>
		/// networkTargets defaults to OTHERS, so by default the sender does not get its own close
		/// message. immediatelyRequest is passed on unchanged to CleanCurrentPresentationState.
		/// </summary>
		public void SendClosePptMessage(string fileId, CommonComponent.NetworkTargets networkTargets = CommonComponent.NetworkTargets.OTHERS, bool immediatelyRequest = false)
		{
			VRMeetingMultiplayerClosePptMessage closePptMessage = new VRMeetingMultiplayerClosePptMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(),
				fileId);
			Debug.Log("[VRMeetingMultiplayerManager][SendClosePptMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id +
				", serialNum: " + closePptMessage.serialNum +
				", file id: " + fileId);
			MessageInfo msgInfo = new MessageInfo(networkTargets, (int)CommonComponent.Multiplayer.API.MessageType.ClosePpt, SerializationHelper<VRMeetingMultiplayerClosePptMessage>.SerializeToBytes(closePptMessage));
			SendMessage(msgInfo);
			// The message is built and sent before the saved presentation state is cleared. fileId
			// comes from the caller, not from that state, so the order matters only for what the
			// cleanup does afterward.
			CleanCurrentPresentationState(immediatelyRequest);
		}

		void OnReceiveClosePptMessage(MessageInfo messageInfo)
		{
			// The sender's id is forwarded along with the file id, so listeners can tell who
			// closed the file.
			VRMeetingMultiplayerClosePptMessage closePptMessageNotify = SerializationHelper<VRMeetingMultiplayerClosePptMessage>.DeserializeFromBytes(messageInfo.data);
			Debug.Log("[VRMeetingMultiplayerManager][OnReceiveClosePptMessage] Sender: " + closePptMessageNotify.senderPlayerId +
				", serialNum: " + closePptMessageNotify.serialNum +
				", file id: " + closePptMessageNotify.fileId);
			// The second argument is a hard-coded 0, because the ClosePpt message carries no
			// screen index.
			EventBus.TriggerEvent(new VRMeetingMultiplayerClosePptEvent(closePptMessageNotify.senderPlayerId, 0, closePptMessageNotify.fileId));
		}

		/// <summary>
		/// This follows the same pattern as SendClosePptMessage, but it resets the RTSP movie
		/// state, which is the state that SendPlayMovieFileRtspMessage saves.
		/// </summary>
		public void SendCloseMovieMessage(string fileId, CommonComponent.NetworkTargets networkTargets = CommonComponent.NetworkTargets.OTHERS, bool immediatelyRequest = false)
		{
			VRMeetingMultiplayerCloseMovieMessage closeMovieMessage = new VRMeetingMultiplayerCloseMovieMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(),
				fileId);
			Debug.Log("[VRMeetingMultiplayerManager][SendCloseMovieMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id +
				", serialNum: " + closeMovieMessage.serialNum +
				", file id: " + fileId);
			MessageInfo msgInfo = new MessageInfo(networkTargets, (int)CommonComponent.Multiplayer.API.MessageType.CloseFileMovie, SerializationHelper<VRMeetingMultiplayerCloseMovieMessage>.SerializeToBytes(closeMovieMessage));
			SendMessage(msgInfo);
			CleanCurrentMovieFileRtspState(immediatelyRequest);
		}

		void OnReceiveCloseMovieMessage(MessageInfo messageInfo)
		{
			VRMeetingMultiplayerCloseMovieMessage closeMovieMessageNotify = SerializationHelper<VRMeetingMultiplayerCloseMovieMessage>.DeserializeFromBytes(messageInfo.data);
			Debug.Log("[VRMeetingMultiplayerManager][OnReceiveCloseMovieMessage] Sender: " + closeMovieMessageNotify.senderPlayerId +
				", serialNum: " + closeMovieMessageNotify.serialNum +
				", file id: " + closeMovieMessageNotify.fileId);
			// The argument order here is sender, file, screen, which differs from the presentation
			// close event. Screen is 0 because this message has no index.
			EventBus.TriggerEvent(new VRMeetingMultiplayerCloseMovEvent(closeMovieMessageNotify.senderPlayerId, closeMovieMessageNotify.fileId, 0));
		}

		/// <summary>
		/// filePath is packed into the message and read back on receipt as its filename field. Only
		/// the saved HLS movie state is cleared, not the RTSP one.
		/// </summary>
		public void SendCloseMovieHlsMessage(string fileId, string filePath, CommonComponent.NetworkTargets networkTargets = CommonComponent.NetworkTargets.OTHERS, bool immediatelyRequest = false)
		{
			VRMeetingMultiplayerCloseMovieHlsMessage m = new VRMeetingMultiplayerCloseMovieHlsMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(),
				fileId, filePath);
			Debug.Log("[VRMeetingMultiplayerManager::SendCloseMovieHlsMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + m.serialNum +
				", file id: " + fileId);
			MessageInfo msgInfo = new MessageInfo(networkTargets, (int)CommonComponent.Multiplayer.API.MessageType.CloseMovieFileHls,
												  SerializationHelper<VRMeetingMultiplayerCloseMovieHlsMessage>.SerializeToBytes(m));
			SendMessage(msgInfo);
			CleanCurrentMovieFileHlsState(immediatelyRequest);
		}

		/// <summary>
		/// screenIndex is the last optional parameter and defaults to 0. It goes into the message
		/// and into the per-screen cleanup, so only that screen's saved HLS state is reset.
		/// </summary>
		public void SendCloseMovieHlsWithScreenIndexMessage(string fileId, string filePath, CommonComponent.NetworkTargets networkTargets = CommonComponent.NetworkTargets.OTHERS, bool immediatelyRequest = false, int screenIndex = 0)
		{
			VRMeetingMultiplayerCloseMovieHlsWithScreenIndexMessage m = new VRMeetingMultiplayerCloseMovieHlsWithScreenIndexMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(),
																													 fileId, filePath, screenIndex);
			Debug.Log("[VRMeetingMultiplayerManager::SendCloseMovieHlsWithScreenIndexMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + m.serialNum +
				", file id: " + fileId);
			MessageInfo msgInfo = new MessageInfo(networkTargets, (int)CommonComponent.Multiplayer.API.MessageType.CloseMovieFileHlsWithScreenIndex,
												  SerializationHelper<VRMeetingMultiplayerCloseMovieHlsWithScreenIndexMessage>.SerializeToBytes(m));
			SendMessage(msgInfo);
			// This cleanup takes the screen index first and immediatelyRequest second. That is the
			// opposite of the picture variant further down, so check the order when editing either
			// call.
			CleanCurrentMovieFileHlsStateWithScreenIndex(screenIndex, immediatelyRequest);
		}

		void OnReceiveCloseMovieHlsMessage(MessageInfo messageInfo)
		{
			// The message carries a fileId as well, but this handler reads the filename field when
			// building the event.
			VRMeetingMultiplayerCloseMovieHlsMessage closeMovieMessageNotify = SerializationHelper<VRMeetingMultiplayerCloseMovieHlsMessage>.DeserializeFromBytes(messageInfo.data);
			Debug.Log("[VRMeetingMultiplayerManager::OnReceiveCloseMovieHlsMessage] Sender: " + closeMovieMessageNotify.senderPlayerId +
				", serialNum: " + closeMovieMessageNotify.serialNum +
				", file: " + closeMovieMessageNotify.filename);
			// The HLS close raises the same VRMeetingMultiplayerCloseMovEvent as the RTSP close,
			// so listeners cannot tell the two transports apart by event type. The screen is fixed
			// at 0 here.
			EventBus.TriggerEvent(new VRMeetingMultiplayerCloseMovEvent(closeMovieMessageNotify.senderPlayerId, closeMovieMessageNotify.filename, 0));
		}

		void OnReceiveCloseMovieHlsWithScreenIndexMessage(MessageInfo messageInfo)
		{
			VRMeetingMultiplayerCloseMovieHlsWithScreenIndexMessage closeMovieMessageNotify = SerializationHelper<VRMeetingMultiplayerCloseMovieHlsWithScreenIndexMessage>.DeserializeFromBytes(messageInfo.data);
			Debug.Log("[VRMeetingMultiplayerManager::OnReceiveCloseMovieHlsWithScreenIndexMessage] Sender: " + closeMovieMessageNotify.senderPlayerId +
				", serialNum: " + closeMovieMessageNotify.serialNum +
				", file: " + closeMovieMessageNotify.filename +
				", screenIndex: " + closeMovieMessageNotify.screenIndex);
			// This is the only movie close receiver that passes a real screen index. A sender who
			// called with the default index reaches screen 0, the same as the plain variant.
			EventBus.TriggerEvent(new VRMeetingMultiplayerCloseMovEvent(closeMovieMessageNotify.senderPlayerId, closeMovieMessageNotify.filename, closeMovieMessageNotify.screenIndex));
		}

		/// <summary>
		/// This clears only the saved picture state. Presentation and movie state are left as they
		/// are.
		/// </summary>
		public void SendClosePicMessage(string fileId, string underFolder, CommonComponent.NetworkTargets networkTargets = CommonComponent.NetworkTargets.OTHERS, bool immediatelyRequest = false)
		{
			VRMeetingMultiplayerClosePicMessage closePicMessage = new VRMeetingMultiplayerClosePicMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(),
				fileId, underFolder);
			Debug.Log("[VRMeetingMultiplayerManager][SendClosePicMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id +
				", serialNum: " + closePicMessage.serialNum +
				", file id: " + fileId +
				", under folder: " + underFolder);
			MessageInfo msgInfo = new MessageInfo(networkTargets, (int)CommonComponent.Multiplayer.API.MessageType.ClosePicFile, SerializationHelper<VRMeetingMultiplayerClosePicMessage>.SerializeToBytes(closePicMessage));
			SendMessage(msgInfo);
			// The plain version calls the picture cleanup that takes no screen index.
			CleanCurrentPicFileState(immediatelyRequest);
		}

		/// <summary>
		/// Like the HLS movie version, screenIndex is optional and defaults to 0.
		/// </summary>
		public void SendClosePicWithScreenIndexMessage(string fileId, string underFolder, CommonComponent.NetworkTargets networkTargets = CommonComponent.NetworkTargets.OTHERS, bool immediatelyRequest = false, int screenIndex = 0)
		{
			VRMeetingMultiplayerClosePicWithScreenIndexMessage closePicMessage = new VRMeetingMultiplayerClosePicWithScreenIndexMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(),
				fileId, underFolder, screenIndex);
			Debug.Log("[VRMeetingMultiplayerManager][SendClosePicWithScreenIndexMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id +
				", serialNum: " + closePicMessage.serialNum +
				", file id: " + fileId +
				", under folder: " + underFolder +
				", screen index : " + screenIndex);
			MessageInfo msgInfo = new MessageInfo(networkTargets, (int)CommonComponent.Multiplayer.API.MessageType.ClosePicFileWithScreenIndex, SerializationHelper<VRMeetingMultiplayerClosePicWithScreenIndexMessage>.SerializeToBytes(closePicMessage));
			SendMessage(msgInfo);
			// The argument order here is immediatelyRequest first, then screenIndex, which is the
			// reverse of CleanCurrentMovieFileHlsStateWithScreenIndex.
			CleanCurrentPicFileStateWithScreenIndex(immediatelyRequest, screenIndex);
		}

		void OnReceiveClosePicMessage(MessageInfo messageInfo)
		{
			VRMeetingMultiplayerClosePicMessage closePicMessageNotify = SerializationHelper<VRMeetingMultiplayerClosePicMessage>.DeserializeFromBytes(messageInfo.data);
			Debug.Log("[VRMeetingMultiplayerManager][OnReceiveClosePicMessage] Sender: " + closePicMessageNotify.senderPlayerId +
				", serialNum: " + closePicMessageNotify.serialNum +
				", file id: " + closePicMessageNotify.fileId);
			// Screen 0 is used because the plain picture close message has no index.
			EventBus.TriggerEvent(new VRMeetingMultiplayerClosePicEvent(closePicMessageNotify.senderPlayerId, closePicMessageNotify.fileId, 0));
		}

		void OnReceiveClosePicWithScreenIndexMessage(MessageInfo messageInfo)
		{
			VRMeetingMultiplayerClosePicWithScreenIndexMessage closePicMessageNotify = SerializationHelper<VRMeetingMultiplayerClosePicWithScreenIndexMessage>.DeserializeFromBytes(messageInfo.data);
			// The log omits screenIndex, but the event below does carry it.
			Debug.Log("[VRMeetingMultiplayerManager][OnReceiveClosePicWithScreenIndexMessage] Sender: " + closePicMessageNotify.senderPlayerId +
				", serialNum: " + closePicMessageNotify.serialNum +
				", file id: " + closePicMessageNotify.fileId);
			// The event takes sender, file id and then screen, the same order as the movie close
			// event.
			EventBus.TriggerEvent(new VRMeetingMultiplayerClosePicEvent(closePicMessageNotify.senderPlayerId, closePicMessageNotify.fileId, closePicMessageNotify.screenIndex));
		}

		/// <summary>
		/// This always targets OTHERS, and no override is offered as the close methods have.
		/// </summary>
		public void SendPlayMovieFileRtspMessage(string inFile, string inUnderFolder, string inUrl)
		{
			VRMeetingMultiplayerPlayMovieFileRtspMessage playMovieMessage = new VRMeetingMultiplayerPlayMovieFileRtspMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(),
				inFile, inUnderFolder, inUrl);
			Debug.Log("[VRMeetingMultiplayerManager][SendPlayMovieFileRtspMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id +
				", serialNum: " + playMovieMessage.serialNum +
				", file id: " + inFile +
				", under folder : " + inUnderFolder +
				", url: " + inUrl);
			MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS, (int)CommonComponent.Multiplayer.API.MessageType.PlayMovieFileRtsp,
												  SerializationHelper<VRMeetingMultiplayerPlayMovieFileRtspMessage>.SerializeToBytes(playMovieMessage));
			SendMessage(msgInfo);
			// The new movie state is saved first. Then the presentation and picture state are
			// cleared, so at most one of these remains saved afterward.
			SaveCurrentMovieFileRtspState(inFile, inUnderFolder, inUrl);
			// Both cleanups here are called without arguments.
			CleanCurrentPresentationState();
			CleanCurrentPicFileState();
		}

		void OnReceivePlayMovieFileRtspMessage(MessageInfo inMsgInfo)
		{
			// The underFolder value is not logged but is forwarded in the event below.
			VRMeetingMultiplayerPlayMovieFileRtspMessage playMovieMsgNotify = SerializationHelper<VRMeetingMultiplayerPlayMovieFileRtspMessage>.DeserializeFromBytes(inMsgInfo.data);
			Debug.Log("[VRMeetingMultiplayerManager][OnReceivePlayMovieFileRtspMessage] Sender: " + playMovieMsgNotify.senderPlayerId +
				 ", serialNum: " + playMovieMsgNotify.serialNum +
				", file id: " + playMovieMsgNotify.fileId +
				", url: " + playMovieMsgNotify.url);
			// The file id, folder and url are passed through exactly as the sender supplied them.
			EventBus.TriggerEvent(new VRMeetingMultiplayerPlayMovieFileEvent(playMovieMsgNotify.senderPlayerId, playMovieMsgNotify.fileId, playMovieMsgNotify.underFolder, playMovieMsgNotify.url));
		}

		/// <summary>
		/// This mirrors the RTSP play method but also sends the HLS file path. It saves HLS state
		/// and clears presentation and picture state, while leaving any saved RTSP movie state
		/// untouched.
		/// </summary>
		public void SendPlayMovieFileHlsMessage(string inFile, string inUnderFolder, string inHlsFilePath, string inUrl)
		{
			VRMeetingMultiplayerPlayMovieFileHlsMessage playMovieMessage = new VRMeetingMultiplayerPlayMovieFileHlsMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(),
				inFile, inUnderFolder, inHlsFilePath, inUrl);
			Debug.Log("[VRMeetingMultiplayerManager::SendPlayMovieFileHlsMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + playMovieMessage.serialNum +
				", file: " + inFile +
				", file path : " + inHlsFilePath +
				", under folder : " + inUnderFolder +
				", url: " + inUrl);
			MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS, (int)CommonComponent.Multiplayer.API.MessageType.PlayMovieFileHls,
												  SerializationHelper<VRMeetingMultiplayerPlayMovieFileHlsMessage>.SerializeToBytes(playMovieMessage));
			SendMessage(msgInfo);
			SaveCurrentMovieFileHlsState(inFile, inUnderFolder, inHlsFilePath, inUrl);
			CleanCurrentPresentationState();
			CleanCurrentPicFileState();
		}

		/// <summary>
		/// The per-screen variant copies everything from movieHlsData, building the url with
		/// GetHlsFullUrl. It sends movieStartTime and currentTime so that receivers can line up
		/// playback.
		/// </summary>
		public void SendPlayMovieFileHlsWithScreenIndexMessage(MovieHlsData movieHlsData, int inScreenIdx, bool isPlay, int nowVolume)
		{
			VRMeetingMultiplayerPlayMovieFileHlsWithScreenIndexMessage playMovieMessage = new VRMeetingMultiplayerPlayMovieFileHlsWithScreenIndexMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(),
				movieHlsData.filename, movieHlsData.underFolder, movieHlsData.hlsFilePath, movieHlsData.GetHlsFullUrl(), inScreenIdx, isPlay, nowVolume, movieHlsData.movieStartTime, movieHlsData.currentTime);
			Debug.Log("[VRMeetingMultiplayerManager::SendPlayMovieFileHlsWithScreenIndexMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + playMovieMessage.serialNum);
			MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS, (int)CommonComponent.Multiplayer.API.MessageType.PlayMovieFileHlsWithScreenIndex,
												  SerializationHelper<VRMeetingMultiplayerPlayMovieFileHlsWithScreenIndexMessage>.SerializeToBytes(playMovieMessage));
			SendMessage(msgInfo);
			// Unlike the non-indexed play methods, this one saves only the per-screen state and
			// clears no other media state.
			SaveCurrentMovieFileHlsStateWithScreenIndex(movieHlsData, inScreenIdx, isPlay, nowVolume);
		}

		void OnReceivePlayMovieFileHlsMessage(MessageInfo inMsgInfo)
		{
			// This message has no screen, play flag, volume or time fields, so the event below
			// fills them with fixed values.
			VRMeetingMultiplayerPlayMovieFileHlsMessage playMovieMsgNotify = SerializationHelper<VRMeetingMultiplayerPlayMovieFileHlsMessage>.DeserializeFromBytes(inMsgInfo.data);
			Debug.Log("[VRMeetingMultiplayerManager::OnReceivePlayMovieFileHlsMessage] Sender: " + playMovieMsgNotify.senderPlayerId +
				", serialNum: " + playMovieMsgNotify.serialNum +
				", file id: " + playMovieMsgNotify.filename +
				", url: " + playMovieMsgNotify.url); 
			// The event gets fixed values: screen 0, both flags true, volume 75, and both time
			// values 0. A plain HLS play therefore always starts playing on the first screen at
			// volume 75 from time 0.
			EventBus.TriggerEvent(new VRMeetingMultiplayerPlayMovieFileHlsEvent(0, playMovieMsgNotify.senderPlayerId,
				playMovieMsgNotify.filename, playMovieMsgNotify.underFolder, playMovieMsgNotify.hlsFilePath, playMovieMsgNotify.url, true, true, 75, 0, 0));
		}
		void OnReceivePlayMovieFileHlsWithScreenIndexMessage(MessageInfo inMsgInfo)
		{
			// The payload carries screen, play state, volume and both time values, all of which
			// are forwarded.
			VRMeetingMultiplayerPlayMovieFileHlsWithScreenIndexMessage playMovieMsgNotify = SerializationHelper<VRMeetingMultiplayerPlayMovieFileHlsWithScreenIndexMessage>.DeserializeFromBytes(inMsgInfo.data);
			Debug.Log("[VRMeetingMultiplayerManager::OnReceivePlayMovieFileHlsWithScreenIndexMessage] Sender: " + playMovieMsgNotify.senderPlayerId +
				", serialNum: " + playMovieMsgNotify.serialNum +
				", file id: " + playMovieMsgNotify.filename +
				", url: " + playMovieMsgNotify.url);
			// The event is passed currentTime before movieStartTime, while the message constructor
			// took them the other way round. The third-from-last flag is still the constant true.
			EventBus.TriggerEvent(new VRMeetingMultiplayerPlayMovieFileHlsEvent(playMovieMsgNotify.screenIndex, playMovieMsgNotify.senderPlayerId,
				playMovieMsgNotify.filename, playMovieMsgNotify.underFolder, playMovieMsgNotify.hlsFilePath, playMovieMsgNotify.url, true, playMovieMsgNotify.isPlay, playMovieMsgNotify.volume, playMovieMsgNotify.currentTime, playMovieMsgNotify.movieStartTime));
		}

		/// <summary>
		/// Only the screen, play flag and the two time values are sent. nowVolume is not put in the
		/// message and is used only for the local state save.
		/// </summary>
		public void SendMovieHlsPlayPauseWithScreenIndexMessage(MovieHlsData movieHlsData, int inScreenIdx, bool isPlay, int nowVolume)
		{
			VRMeetingMultiplayerMovieHlsPlayPauseWithScreenIndexMessage playPauseMessage = new VRMeetingMultiplayerMovieHlsPlayPauseWithScreenIndexMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(),
				inScreenIdx, isPlay, movieHlsData.movieStartTime, movieHlsData.currentTime);
			Debug.Log("[VRMeetingMultiplayerManager::SendMovieHlsPlayPauseWithScreenIndexMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + playPauseMessage.serialNum);
			MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS, (int)CommonComponent.Multiplayer.API.MessageType.MovieHlsPlayPauseWithScrenIndex,
												  SerializationHelper<VRMeetingMultiplayerMovieHlsPlayPauseWithScreenIndexMessage>.SerializeToBytes(playPauseMessage));
			SendMessage(msgInfo);
			// All three per-screen senders save through the same method, so the local copy always
			// holds the full movieHlsData, play flag and volume, whichever message was sent.
			SaveCurrentMovieFileHlsStateWithScreenIndex(movieHlsData, inScreenIdx, isPlay, nowVolume);
		}

		void OnReceiveMovieHlsPlayPauseWithScreenIndexMessage(MessageInfo inMsgInfo)
		{
			VRMeetingMultiplayerMovieHlsPlayPauseWithScreenIndexMessage playPauseMessageNotice = SerializationHelper<VRMeetingMultiplayerMovieHlsPlayPauseWithScreenIndexMessage>.DeserializeFromBytes(inMsgInfo.data);
			Debug.Log("[VRMeetingMultiplayerManager::OnReceiveMovieHlsPlayPauseWithScreenIndexMessage] Sender: " + playPauseMessageNotice.senderPlayerId +
				", serialNum: " + playPauseMessageNotice.serialNum +
				", screenIdx: " + playPauseMessageNotice.screenIndex +
				", isPlay: " + playPauseMessageNotice.isPlay);
			// The event gets currentTime before movieStartTime, the same order used by the play
			// event.
			EventBus.TriggerEvent(new VRMeetingMultiplayerMovieHlsPlayPauseEvent(playPauseMessageNotice.senderPlayerId, playPauseMessageNotice.screenIndex, playPauseMessageNotice.isPlay, playPauseMessageNotice.currentTime, playPauseMessageNotice.movieStartTime));
		}

		/// <summary>
		/// Only the screen index and volume go over the wire. movieHlsData and isPlay are needed
		/// only to refresh the locally saved per-screen state.
		/// </summary>
		public void SendMovieHlsVolumeWithScreenIndexMessage(MovieHlsData movieHlsData, int inScreenIdx, bool isPlay, int nowVolume)
		{
			VRMeetingMultiplayerMovieHlsVolumeWithScreenIndexMessage volumeMessage = new VRMeetingMultiplayerMovieHlsVolumeWithScreenIndexMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(),
				inScreenIdx, nowVolume);
			Debug.Log("[VRMeetingMultiplayerManager::SendMovieHlsVolumeWithScreenIndexMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + volumeMessage.serialNum);
			MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS, (int)CommonComponent.Multiplayer.API.MessageType.MovieHlsVolumeWithScreenIndex,
												  SerializationHelper<VRMeetingMultiplayerMovieHlsVolumeWithScreenIndexMessage>.SerializeToBytes(volumeMessage));
			SendMessage(msgInfo);
			SaveCurrentMovieFileHlsStateWithScreenIndex(movieHlsData, inScreenIdx, isPlay, nowVolume);
		}

		void OnReceiveMovieHlsVolumeWithScreenIndexMessage(MessageInfo inMsgInfo)
		{
			VRMeetingMultiplayerMovieHlsVolumeWithScreenIndexMessage volumeMessageNotice = SerializationHelper<VRMeetingMultiplayerMovieHlsVolumeWithScreenIndexMessage>.DeserializeFromBytes(inMsgInfo.data);
			Debug.Log("[VRMeetingMultiplayerManager::VRMeetingMultiplayerMovieHlsVolumeWithScreenIndexMessage] Sender: " + volumeMessageNotice.senderPlayerId +
				", serialNum: " + volumeMessageNotice.serialNum +
				", screenIdx: " + volumeMessageNotice.screenIndex);
			// The volume is forwarded as received. Nothing here checks its range.
			EventBus.TriggerEvent(new VRMeetingMultiplayerMovieHlsVolumeEvent(volumeMessageNotice.senderPlayerId, volumeMessageNotice.screenIndex, volumeMessageNotice.volume));
		}

		/// <summary>
		/// The replay message carries only the sender id and serial number, with no file or screen,
		/// and no local state is changed.
		/// </summary>
		public void SendReplayMovieFileHlsMessage()
		{
			VRMeetingMultiplayerReplayMovieFileHlsMessage replayMovieMessage = new VRMeetingMultiplayerReplayMovieFileHlsMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum());
			Debug.Log("[VRMeetingMultiplayerManager::SendReplayMovieFileHlsMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id + ", serialNum: " + replayMovieMessage.serialNum);
			MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS, (int)CommonComponent.Multiplayer.API.MessageType.ReplayMovieFileHls,
												  SerializationHelper<VRMeetingMultiplayerReplayMovieFileHlsMessage>.SerializeToBytes(replayMovieMessage));
			SendMessage(msgInfo);
		}

		void OnReceiveReplayMovieFileHlsMessage(MessageInfo inMsgInfo)
		{
			VRMeetingMultiplayerReplayMovieFileHlsMessage replayMovieMessage = SerializationHelper<VRMeetingMultiplayerReplayMovieFileHlsMessage>.DeserializeFromBytes(inMsgInfo.data);
			Debug.Log("[VRMeetingMultiplayerManager][OnReceiveReplayMovieFileHlsMessage] Sender: " + replayMovieMessage.senderPlayerId +
				", serialNum: " + replayMovieMessage.serialNum);
			// Only the sender id reaches the event, so listeners have to decide for themselves
			// which movie to replay.
			EventBus.TriggerEvent(new VRMeetingMultiplayerReplayMovieFileHlsEvent(replayMovieMessage.senderPlayerId));
		}

		/// <summary>
		/// The blob URL entries are flattened into two parallel string arrays, locations and urls,
		/// because the message stores them that way and not as objects.
		/// </summary>
		public void SendPlayPicFileMessage(string inFile, string inUnderFolder, VRMeeting.Events.UI.FileOpUiEvents.FileBlobInfoData inBlobInfoData)
		{
			List<string> locList = new List<string>();
			List<string> urlList = new List<string>();
			// If inBlobInfoData is null, both lists stay empty and the message is still sent with
			// zero-length arrays.
			if (inBlobInfoData != null)
			{
				// A missing URL array is only logged as a warning. The message is sent with empty
				// arrays, just as when the blob info is null.
				if (inBlobInfoData.blobServiceURL == null)
				{
					Debug.LogWarning("[VRMeetingMultiplayerManager][SendPlayPicFileMessage] Blob data is null");
				}
				else 
				{
					// Locations and urls are added with the same index, so the arrays keep equal
					// length and stay paired. For example, with three entries, location[1] and
					// url[1] both come from blobServiceURL[1].
					for (int i = 0; i < inBlobInfoData.blobServiceURL.Length; i++)
					{
						locList.Add(inBlobInfoData.blobServiceURL[i].location);
						urlList.Add(inBlobInfoData.blobServiceURL[i].url);
						Debug.Log("[VRMeetingMultiplayerManager][SendPlayPicFileMessage] Try to send, key : " + inBlobInfoData.blobServiceURL[i].location + " , url : " + inBlobInfoData.blobServiceURL[i].url);
					}
				}
			}

			// ToArray copies the lists into the arrays stored in the message.
			VRMeetingMultiplayerPlayPictureFileMessage playPictureFileMessageNotify = new VRMeetingMultiplayerPlayPictureFileMessage(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, GetSendMessageSerialNum(),
				inFile, inUnderFolder, locList.ToArray(), urlList.ToArray());
			Debug.Log("[VRMeetingMultiplayerManager][SendPlayPicFileMessage] Sender: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id +
				", serialNum: " + playPictureFileMessageNotify.serialNum +
				", file id: " + inFile + ", under folder:" + inUnderFolder);
			MessageInfo msgInfo = new MessageInfo(NetworkTargets.OTHERS, (int)CommonComponent.Multiplayer.API.MessageType.PlayPictureFile,
												  SerializationHelper<VRMeetingMultiplayerPlayPictureFileMessage>.SerializeToBytes(playPictureFileMessageNotify));
			SendMessage(msgInfo);
			// The saved picture state gets the original inBlobInfoData object, not the flattened
			// arrays.
			SaveCurrentPicState(inFile, inUnderFolder, inBlobInfoData);
			// After the picture is saved, the presentation and RTSP movie state are cleared. The
			// saved HLS movie state is not touched here.
			CleanCurrentPresentationState();
			CleanCurrentMovieFileRtspState();
		}

		#endregion
	}
}
