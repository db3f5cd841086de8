/*
 * Combines mute requests from several sources into one bit mask and keeps the local player muted
 * in voice chat while any bit is set. Mute and unmute events each carry a requester bit, and the
 * mic is unmuted only when the last requester clears its bit. The device listens from enable to
 * disable, and disabling unmutes the player and forgets every request.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.LocalMic;

namespace VRMeeting.Menu
{
    public class LocalMicDevice : MonoBehaviour
    {
        /// <summary>
        /// One bit per requester; bit 1 also marks a mute that was already in place when the device
        /// was enabled.
        /// </summary>
        private int muteRequester;

        void OnEnable()
        {
            if (VRMeetingVoiceChatManager.instance != null && VRMeetingVoiceChatManager.instance.IsLocalPlayerMute())
            {
                Debug.Log("[LocalMicDevice::OnEnable] Local player is mute by default");
                // An existing mute is recorded as bit 1, so it lasts until an unmute event clears
                // that bit.
                muteRequester |= 1;
            }

            EventBus.StartListeningEvent<LocalMicMuteEvent>(OnMicRequestMute);
            EventBus.StartListeningEvent<LocalMicUnmuteEvent>(OnMicRequestUnmute);
        }

        void OnDisable()
        {
            EventBus.StopListeningEvent<LocalMicMuteEvent>(OnMicRequestMute);
            EventBus.StopListeningEvent<LocalMicUnmuteEvent>(OnMicRequestUnmute);

            if (VRMeetingVoiceChatManager.instance != null)
            {
                VRMeetingVoiceChatManager.instance.MuteLocalPlayer(false);
            }
            // Clears the mask to match the unmute just done, so the next enable starts from a
            // clean state.
            muteRequester = 0;
        }

        void OnMicRequestMute(LocalMicMuteEvent localMicMuteEvent) 
        { 
            if (VRMeetingVoiceChatManager.instance == null) 
            { 
                return;
            }

            muteRequester |= localMicMuteEvent.requester;
            Debug.LogFormat("[LocalMicDevice::OnMicRequestMute] request by {0}, current mute requesters are {1}", localMicMuteEvent.requester, muteRequester);
            // The current state is checked so an already muted player is not muted again.
            if (muteRequester != 0 && !VRMeetingVoiceChatManager.instance.IsLocalPlayerMute()) 
            { 
                VRMeetingVoiceChatManager.instance.MuteLocalPlayer(true); 
                Debug.Log("[LocalMicDevice::OnMicRequestMute] mute local player");
                return;
            }
            Debug.Log("[LocalMicDevice::OnMicRequestMute] skip mute local player, it's already mute");
        }

        void OnMicRequestUnmute(LocalMicUnmuteEvent localMicUnmuteEvent) 
        {
            if (VRMeetingVoiceChatManager.instance == null)
            {
                return;
            }

            // Example: requesters 1 and 4 muting give mask 5; an unmute by 4 leaves 1, so the
            // player stays muted; an unmute by 1 leaves 0 and unmutes.
            muteRequester &= ~localMicUnmuteEvent.requester;
            Debug.LogFormat("[LocalMicDevice::OnMicRequestUnmute] request by {0}, current mute requesters are {1}", localMicUnmuteEvent.requester, muteRequester);
            if (muteRequester == 0 && VRMeetingVoiceChatManager.instance.IsLocalPlayerMute()) 
            { 
                VRMeetingVoiceChatManager.instance.MuteLocalPlayer(false); 
                Debug.Log("[LocalMicDevice::OnMicRequestUnmute] unmute local player");
                return;
            }
            Debug.Log("[LocalMicDevice::OnMicRequestUnmute] skip unmute local player, there are other requesters");
        }
    }
}
