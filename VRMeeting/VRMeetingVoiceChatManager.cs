/*
 * Ties the voice chat session to the multiplayer room and republishes the base voice chat
 * callbacks as event bus events. The instance getter reuses a manager found in the scene, or
 * builds a persistent object carrying PhotonVoiceChat, VoiceChatStatistics and this component.
 * Room following starts only after StartListeningNetworkManagerEvent is called. Joining the room
 * joins the voice session under the local player's id, while leaving the room or losing the server
 * connection leaves it. Each overridden notify method publishes one event with the same arguments,
 * so other code can react by listening on the bus.
 */
using CommonComponent;
using CommonComponent.Multiplayer;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.VoiceChat;

namespace VRMeeting
{
    /// <summary>
    /// The VR meeting's voice chat manager: follows the room (joins the voice session with it) and raises the voice
    /// chat events of the app on the event bus.
    /// </summary>
    public class VRMeetingVoiceChatManager : VoiceChatManager
    {
        private static VRMeetingVoiceChatManager vrMeetingVoiceChatManager;

        /// <summary>
        /// The new modifier hides the base instance property, so this getter runs only when it is
        /// reached through the VRMeetingVoiceChatManager type.
        /// </summary>
        public static new VRMeetingVoiceChatManager instance
        {
            get
            {
                if (vrMeetingVoiceChatManager == null)
                {
                    vrMeetingVoiceChatManager = FindObjectOfType<VRMeetingVoiceChatManager>();
                }
                if (vrMeetingVoiceChatManager == null)
                {
                    // Only reached when no manager exists in the scene, so at most one manager is
                    // created while the cached one is alive.
                    GameObject managerObj = new GameObject("VRMeetingVoiceChatManager");
                    // Keeps the manager and its voice components across scene loads, so the voice
                    // session outlives the scene that started it.
                    DontDestroyOnLoad(managerObj);
                    // Both components are added before this one, so they are already on the object
                    // when AddComponent runs this component's Awake.
                    managerObj.AddComponent<PhotonVoiceChat>();
                    managerObj.AddComponent<CommonComponent.VoiceChat.Statistics.VoiceChatStatistics>();
                    vrMeetingVoiceChatManager = managerObj.AddComponent<VRMeetingVoiceChatManager>();
                }
                return vrMeetingVoiceChatManager;
            }
        }

        /// <summary>
        /// Follow the room: join the voice session when the local player joins the room, leave it with the room.
        /// </summary>
        public void StartListeningNetworkManagerEvent()
        {
            // Nothing here calls this method, so until some caller does, room events are ignored.
            // Pair each call with StopListeningNetworkManagerEvent.
            EventBus.StartListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            EventBus.StartListeningEvent<PlayerLeftRoomEvent>(OnPlayerLeftRoom);
            EventBus.StartListeningEvent<DisconnectedToServerEvent>(OnDisconnectedToServer);
        }

        public void StopListeningNetworkManagerEvent()
        {
            EventBus.StopListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            EventBus.StopListeningEvent<PlayerLeftRoomEvent>(OnPlayerLeftRoom);
            EventBus.StopListeningEvent<DisconnectedToServerEvent>(OnDisconnectedToServer);
        }

        private void OnPlayerJoinedRoom(PlayerJoinedRoomEvent theEvent)
        {
            MultiplayerManager multiplayerManager = FindObjectOfType<MultiplayerManager>();
            // With no MultiplayerManager or local player info, the join is dropped after logging
            // and never retried. The voice session then waits for the next PlayerJoinedRoomEvent.
            if (multiplayerManager == null || multiplayerManager.GetLocalPlayerInfo() == null)
            {
                Debug.LogError("[VRMeetingVoiceChatManager][OnPlayerJoinedRoom] local player info not found, voice session not joined");
                return;
            }
            // The local player's id, not anything carried by the event, becomes the voice session
            // identity.
            JoinVoiceSession(multiplayerManager.GetLocalPlayerInfo().playerId);
        }

        private void OnPlayerLeftRoom(PlayerLeftRoomEvent theEvent)
        {
            // Leaving the room and a server disconnect both end the voice session the same way.
            LeaveVoiceSession();
        }

        private void OnDisconnectedToServer(DisconnectedToServerEvent theEvent)
        {
            LeaveVoiceSession();
        }

        protected override void OnLocalPlayerJoinedSessionNotify()
        {
            // The notify overrides from here down add no logic: each publishes its event with the
            // callback arguments unchanged.
            EventBus.TriggerEvent<VoiceChatLocalPlayerJoinedSessionEvent>(new VoiceChatLocalPlayerJoinedSessionEvent());
        }

        protected override void OnLocalPlayerDisconnectedNotify(VoiceChatDisconnectedCause cause)
        {
            EventBus.TriggerEvent<VoiceChatLocalPlayerDisconnectedEvent>(new VoiceChatLocalPlayerDisconnectedEvent(cause));
        }

        protected override void OnLocalPlayerConnectionFail(VoiceChatDisconnectedCause cause)
        {
            EventBus.TriggerEvent<VoiceChatLocalPlayerConnectionFailEvent>(new VoiceChatLocalPlayerConnectionFailEvent(cause));
        }

        protected override void OnLocalPlayerStartRejoiningSession(int retryCount, int maxRetryCount)
        {
            // Both counts pass through as given, for example 2 and 5 for the second of five rejoin
            // attempts.
            EventBus.TriggerEvent<VoiceChatLocalPlayerStartRejoiningSessionEvent>(new VoiceChatLocalPlayerStartRejoiningSessionEvent(retryCount, maxRetryCount));
        }

        protected override void OnLocalPlayerRejoinedSession()
        {
            EventBus.TriggerEvent<VoiceChatLocalPlayerRejoinedSessionEvent>(new VoiceChatLocalPlayerRejoinedSessionEvent());
        }

        protected override void OnLocalPlayerRejoinSessionFailed()
        {
            EventBus.TriggerEvent<VoiceChatLocalPlayerRejoinSessionFailedEvent>(new VoiceChatLocalPlayerRejoinSessionFailedEvent());
        }

        protected override void OnLocalPlayerMuteStateChanged(bool isMute)
        {
            EventBus.TriggerEvent<VoiceChatLocalPlayerMuteStateChangedEvent>(new VoiceChatLocalPlayerMuteStateChangedEvent(isMute));
        }

        protected override void OnOtherPlayerJoinedSession(string playerId, SessionAudioInfo sessionAudioInfo)
        {
            // The playerId and SessionAudioInfo are forwarded exactly as the base callback
            // supplies them.
            EventBus.TriggerEvent<VoiceChatOtherPlayerJoinedSessionEvent>(new VoiceChatOtherPlayerJoinedSessionEvent(playerId, sessionAudioInfo));
        }

        protected override void OnOtherPlayerLeftSession(string playerId)
        {
            EventBus.TriggerEvent<VoiceChatOtherPlayerLeftSessionEvent>(new VoiceChatOtherPlayerLeftSessionEvent(playerId));
        }

        protected override void OnOtherPlayerStartedSpeaking(string playerId, AudioSource audioSource)
        {
            // The speaking player's AudioSource is passed on so listeners get it along with the
            // id.
            EventBus.TriggerEvent<VoiceChatOtherPlayerStartedSpeakingEvent>(new VoiceChatOtherPlayerStartedSpeakingEvent(playerId, audioSource));
        }

        protected override void OnOtherPlayerStoppedSpeaking(string playerId)
        {
            EventBus.TriggerEvent<VoiceChatOtherPlayerStoppedSpeakingEvent>(new VoiceChatOtherPlayerStoppedSpeakingEvent(playerId));
        }

        protected override void OnLocalPlayerStartedSpeaking()
        {
            EventBus.TriggerEvent<VoiceChatLocalPlayerStartedSpeakingEvent>(new VoiceChatLocalPlayerStartedSpeakingEvent());
        }

        protected override void OnLocalPlayerStoppedSpeaking()
        {
            // Local speaking events carry no player id, because they always refer to the local
            // user.
            EventBus.TriggerEvent<VoiceChatLocalPlayerStoppedSpeakingEvent>(new VoiceChatLocalPlayerStoppedSpeakingEvent());
        }
    }
}
