/*
 * Bridges network messages and local events for speech-to-text testing in a multiplayer meeting.
 * Start registers OnReceivedNetworkMessage with the multiplayer manager when one exists, and
 * listens on EventBus for start and stop echo-music events; OnDestroy removes the same
 * registrations. Incoming messages are dispatched by id, deserialized into typed messages and
 * logged. Most are then re-raised as EventBus events, and one is applied to a diagnostic setting.
 * Echo-music events loop a clip on an AudioSource on the HMD camera head, and two public Send
 * methods serialize volume and file-name messages to the other players.
 */
using UnityEngine;
using CommonComponent;
using VRPrototype.VoiceRecognition.SpeechToTextService.Test;
using VRMeeting;
using VRMeeting.Events.Multiplayer.SpeechToText.Test;
using VRMeeting.Multiplayer;

namespace VRPrototype.VoiceRecognition.SpeechToTextService.Test
{
	public class SpeechToTextMultiplayerTest : MonoBehaviour
	{
		/// <summary>
		/// Clip assigned in the Inspector and looped while the echo test runs.
		/// </summary>
		public AudioClip echoTestingMusic;
		/// <summary>
		/// Cached by the start handler so the stop handler stops the same source; it stays null
		/// until a start event arrives.
		/// </summary>
		private AudioSource echoSource;
		private void Start()
		{
			// The manager may be absent, in which case network registration is skipped; the
			// EventBus listeners are added either way.
			if(VRMeetingMultiplayerManager.instance)
			{
				VRMeetingMultiplayerManager.instance.RegisterAppMessageProcessor(OnReceivedNetworkMessage);
			}
			EventBus.StartListeningEvent<VRMeetingMultiplayerStartPlayEchoTestingMusicEvent>(OnStartPlayEchoTestingMusic);
			EventBus.StartListeningEvent<VRMeetingMultiplayerStopPlayEchoTestingMusicEvent>(OnStopPlayEchoTestingMusic);
		}

		/// <summary>
		/// Mirrors Start, removing the same message processor and the same two listeners.
		/// </summary>
		private void OnDestroy()
		{
			if(VRMeetingMultiplayerManager.instance)
			{
				VRMeetingMultiplayerManager.instance.UnregisterAppMessageProcessor(OnReceivedNetworkMessage);
			}
			EventBus.StopListeningEvent<VRMeetingMultiplayerStartPlayEchoTestingMusicEvent>(OnStartPlayEchoTestingMusic);
			EventBus.StopListeningEvent<VRMeetingMultiplayerStopPlayEchoTestingMusicEvent>(OnStopPlayEchoTestingMusic);
		}

		private void OnStartPlayEchoTestingMusic(VRMeetingMultiplayerStartPlayEchoTestingMusicEvent theEvent)
		{
			// Reuses an AudioSource already on the camera head object and adds one only when none
			// is found.
			this.echoSource = VRSystem.instance.HmdManager.CameraHeadObj.GetComponent<AudioSource>();
			if(this.echoSource == null)
			{
				this.echoSource = VRSystem.instance.HmdManager.CameraHeadObj.AddComponent<AudioSource>();
			}
			this.echoSource.clip = this.echoTestingMusic;
			if(this.echoSource != null)
			{
				// Loop is set before Play, so the clip repeats until a stop event arrives.
				this.echoSource.loop = true;
				this.echoSource.Play();
			}
		}

		private void OnStopPlayEchoTestingMusic(VRMeetingMultiplayerStopPlayEchoTestingMusicEvent theEvent)
		{
			// A stop event that arrives before any start finds echoSource null and does nothing.
			if(this.echoSource != null)
			{
				this.echoSource.loop = false;
				this.echoSource.Stop();
			}
		}

		/// <summary>
		/// Ids not listed in the switch are ignored. Personal-note and echo-music start and stop
		/// messages, and current-volume messages, become EventBus events carrying the sender id.
		/// Volume up, volume down and get-volume messages are only logged, and the save-file-name
		/// message sets a diagnostic value.
		/// </summary>
		public void OnReceivedNetworkMessage(MessageInfo message)
		{
			switch(message.messageId)
			{
				case (int)VRMeetingMultiplayerSpeechToTextMessageId.VRMeetingMultiplayerMessageStartPersonalNoteRecord:
					OnReceiveStartPersonalNoteRecordMessage(message);
					break;
				case (int)VRMeetingMultiplayerSpeechToTextMessageId.VRMeetingMultiplayerMessageStopPersonalNoteRecord:
					OnReceiveStopPersonalNoteRecordMessage(message);
					break;
				case (int)VRMeetingMultiplayerSpeechToTextMessageId.VRMeetingMultiplayerMessageStartPlayEchoTestingMusic:
					OnReceiveStartPlayEchoTestingMusicMessage(message);
					break;
				case (int)VRMeetingMultiplayerSpeechToTextMessageId.VRMeetingMultiplayerMessageStopPlayEchoTestingMusic:
					OnReceiveStopPlayEchoTestingMusicMessage(message);
					break;
				case (int)VRMeetingMultiplayerSpeechToTextMessageId.VRMeetingMultiplayerMessageVolumeUp:
					OnReceiveVolumeUpMessage(message);
					break;
				case (int)VRMeetingMultiplayerSpeechToTextMessageId.VRMeetingMultiplayerMessageVolumeDown:
					OnReceiveVolumeDownMessage(message);
					break;
				case (int)VRMeetingMultiplayerSpeechToTextMessageId.VRMeetingMultiplayerMessageGetVolume:
					OnReceiveGetVolumeMessage(message);
					break;
				case (int)VRMeetingMultiplayerSpeechToTextMessageId.VRMeetingMultiplayerMessageCurrentVolume:
					OnReceiveCurrentVolumeMessage(message);
					break;
				case (int)VRMeetingMultiplayerSpeechToTextMessageId.VRMeetingMultiplayerMessageSetSpeechToTextSaveFileName:
					OnReceiveSetSpeechToTextSaveFileNameMessage(message);
					break;
			}
		}

		/// <summary>
		/// Returns the fixed value 999, so every message sent from this class carries the same
		/// serial number.
		/// </summary>
		private int GetSendMessageSerialNum()
		{
			return 999;
		}

		/// <summary>
		/// Every receive handler follows one pattern: deserialize messageInfo.data with the message
		/// type that matches its id, then log the sender and serial number.
		/// </summary>
		private void OnReceiveStartPersonalNoteRecordMessage(MessageInfo messageInfo)
		{
			VRMeetingMultiplayerStartPersonalNoteRecordMessage message = (VRMeetingMultiplayerStartPersonalNoteRecordMessage)
				SerializationHelper<VRMeetingMultiplayerStartPersonalNoteRecordMessage>.DeserializeFromBytes(messageInfo.data);
			Debug.Log($"[SpeechToTextMultiplayerTest][OnReceiveStartPersonalNoteRecordMessage] " +
				$"Sender: {message.senderPlayerId}" +
				$", serialNum: {message.serialNum}");
			// Re-raises the message locally as an event keyed by the sender's player id.
			EventBus.TriggerEvent(new VRMeetingMultiplayerStartPersonalNoteRecordEvent(message.senderPlayerId));
		}

		private void OnReceiveStopPersonalNoteRecordMessage(MessageInfo messageInfo)
		{
			VRMeetingMultiplayerStopPersonalNoteRecordMessage message = (VRMeetingMultiplayerStopPersonalNoteRecordMessage)
				SerializationHelper<VRMeetingMultiplayerStopPersonalNoteRecordMessage>.DeserializeFromBytes(messageInfo.data);
			Debug.Log($"[SpeechToTextMultiplayerTest][Message] " +
				$"Sender: {message.senderPlayerId}" +
				$", serialNum: {message.serialNum}");
			EventBus.TriggerEvent(new VRMeetingMultiplayerStopPersonalNoteRecordEvent(message.senderPlayerId));
		}

		private void OnReceiveStartPlayEchoTestingMusicMessage(MessageInfo messageInfo)
		{
			VRMeetingMultiplayerStartPlayEchoTestingMusicMessage message = (VRMeetingMultiplayerStartPlayEchoTestingMusicMessage)
				SerializationHelper<VRMeetingMultiplayerStartPlayEchoTestingMusicMessage>.DeserializeFromBytes(messageInfo.data);
			Debug.Log($"[SpeechToTextMultiplayerTest][OnReceiveStartPlayEchoTestingMusicMessage] " +
				$"Sender: {message.senderPlayerId}" +
				$", serialNum: {message.serialNum}");
			// This class listens for this event itself, so a remote start reaches
			// OnStartPlayEchoTestingMusic and plays the clip locally.
			EventBus.TriggerEvent(new VRMeetingMultiplayerStartPlayEchoTestingMusicEvent(message.senderPlayerId));
		}

		private void OnReceiveStopPlayEchoTestingMusicMessage(MessageInfo messageInfo)
		{
			VRMeetingMultiplayerStopPlayEchoTestingMusicMessage message = (VRMeetingMultiplayerStopPlayEchoTestingMusicMessage)
				SerializationHelper<VRMeetingMultiplayerStopPlayEchoTestingMusicMessage>.DeserializeFromBytes(messageInfo.data);
			Debug.Log($"[SpeechToTextMultiplayerTest][OnReceiveStopPlayEchoTestingMusicMessage] " +
				$"Sender: {message.senderPlayerId}" +
				$", serialNum: {message.serialNum}");
			// Likewise, this event reaches OnStopPlayEchoTestingMusic here and stops the local
			// clip.
			EventBus.TriggerEvent(new VRMeetingMultiplayerStopPlayEchoTestingMusicEvent(message.senderPlayerId));
		}

		/// <summary>
		/// Only logs the message; no event or volume change follows.
		/// </summary>
		private void OnReceiveVolumeUpMessage(MessageInfo messageInfo)
		{
			VRMeetingMultiplayerVolumeUpMessage message = (VRMeetingMultiplayerVolumeUpMessage)
				SerializationHelper<VRMeetingMultiplayerVolumeUpMessage>.DeserializeFromBytes(messageInfo.data);
			Debug.Log($"[SpeechToTextMultiplayerTest][OnReceiveVolumeUpMessage] " +
				$"Sender: {message.senderPlayerId}" +
				$", serialNum: {message.serialNum}");
		}

		/// <summary>
		/// Only logs the message; no event or volume change follows.
		/// </summary>
		private void OnReceiveVolumeDownMessage(MessageInfo messageInfo)
		{
			VRMeetingMultiplayerVolumeDownMessage message = (VRMeetingMultiplayerVolumeDownMessage)
				SerializationHelper<VRMeetingMultiplayerVolumeDownMessage>.DeserializeFromBytes(messageInfo.data);
			Debug.Log($"[SpeechToTextMultiplayerTest][OnReceiveVolumeDownMessage] " +
				$"Sender: {message.senderPlayerId}" +
				$", serialNum: {message.serialNum}");
		}

		/// <summary>
		/// Only logs the message; no reply is sent from here.
		/// </summary>
		private void OnReceiveGetVolumeMessage(MessageInfo messageInfo)
		{
			VRMeetingMultiplayerGetVolumeMessage message = (VRMeetingMultiplayerGetVolumeMessage)
				SerializationHelper<VRMeetingMultiplayerGetVolumeMessage>.DeserializeFromBytes(messageInfo.data);
			Debug.Log($"[SpeechToTextMultiplayerTest][OnReceiveGetVolumeMessage] " +
				$"Sender: {message.senderPlayerId}" +
				$", serialNum: {message.serialNum}");
		}

		private void OnReceiveCurrentVolumeMessage(MessageInfo messageInfo)
		{
			VRMeetingMultiplayerCurrentVolumeMessage message = (VRMeetingMultiplayerCurrentVolumeMessage)
				SerializationHelper<VRMeetingMultiplayerCurrentVolumeMessage>.DeserializeFromBytes(messageInfo.data);
			Debug.Log($"[SpeechToTextMultiplayerTest][OnReceiveCurrentVolumeMessage] " +
				$"Sender: {message.senderPlayerId}" +
				$", serialNum: {message.serialNum}");
			// Passes the current and max volume from the message unchanged, together with the
			// sender id.
			EventBus.TriggerEvent(new VRMeetingMultiplayerCurrentVolumeEvent(message.senderPlayerId, 
				message.currentVolume, 
				message.maxVolume));
		}

		/// <summary>
		/// Builds a current-volume message from the local profile id and sends it to the other
		/// players, whose OnReceiveCurrentVolumeMessage handles it. For example, calling it with 3
		/// and 10 sends serialNum 999, currentVolume 3 and maxVolume 10.
		/// </summary>
		public void SendCurrentVolumeMessage(int currentVolume, int maxVolume)
		{
			VRMeetingMultiplayerCurrentVolumeMessage message = new VRMeetingMultiplayerCurrentVolumeMessage(
				VRMeetingDataManager.instance.UsersData.Me.Profile.Id, 
				this.GetSendMessageSerialNum(), 
				currentVolume, 
				maxVolume);
			Debug.Log($"[SpeechToTextMultiplayerTest][SendCurrentVolumeMessage] " +
				$"Sender: {VRMeetingDataManager.instance.UsersData.Me.Profile.Id}" +
				$", serialNum: {message.serialNum}" +
				$", current volume: {currentVolume}" +
				$", max volume: {maxVolume}");
			// The numeric id must match the case OnReceivedNetworkMessage switches on, and the
			// serializer type must match the one the receiver deserializes with.
			MessageInfo info = new MessageInfo(NetworkTargets.OTHERS, 
				(int)VRMeetingMultiplayerSpeechToTextMessageId.VRMeetingMultiplayerMessageCurrentVolume, 
				SerializationHelper<VRMeetingMultiplayerCurrentVolumeMessage>.SerializeToBytes(message));
			VRMeetingMultiplayerManager.instance.SendMessage(info);
		}

		private void OnReceiveSetSpeechToTextSaveFileNameMessage(MessageInfo messageInfo)
		{
			VRMeetingMultiplayerSetSpeechToTextSaveFileNameMessage message = 
				(VRMeetingMultiplayerSetSpeechToTextSaveFileNameMessage)
				SerializationHelper<VRMeetingMultiplayerSetSpeechToTextSaveFileNameMessage>.DeserializeFromBytes(messageInfo.data);
			Debug.Log($"[SpeechToTextMultiplayerTest][OnReceiveSetSpeechToTextSaveFileNameMessage] " +
				$"Sender: {message.senderPlayerId}" +
				$", serialNum: {message.serialNum}" +
				$", file name :{message.fileName}");
			// Writes the received name straight into VadRecordingFileName on the diagnostic
			// setting.
			Diagnostic.SpeechToTextDiagnosticSetting.VadRecordingFileName = message.fileName;
		}

		/// <summary>
		/// Only other players receive the name; this method leaves the local VadRecordingFileName
		/// unchanged.
		/// </summary>
		public void SendSetSpeechToTextSaveFileNameMessage(string fileName)
		{
			VRMeetingMultiplayerSetSpeechToTextSaveFileNameMessage message = new VRMeetingMultiplayerSetSpeechToTextSaveFileNameMessage(
				VRMeetingDataManager.instance.UsersData.Me.Profile.Id, 
				this.GetSendMessageSerialNum(),
				fileName);
			Debug.Log($"[SpeechToTextMultiplayerTest][SendSetSpeechToTextSaveFileNameMessage] " +
				$"Sender: {VRMeetingDataManager.instance.UsersData.Me.Profile.Id}" +
				$", serialNum: {message.serialNum}" +
				$", file name: {fileName}");
			MessageInfo info = new MessageInfo(NetworkTargets.OTHERS,
				(int)VRMeetingMultiplayerSpeechToTextMessageId.VRMeetingMultiplayerMessageSetSpeechToTextSaveFileName,
				SerializationHelper<VRMeetingMultiplayerSetSpeechToTextSaveFileNameMessage>.SerializeToBytes(message));
			VRMeetingMultiplayerManager.instance.SendMessage(info);
		}
	}
}
