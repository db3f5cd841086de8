/*
 * Drives the sync menu's mute button group, choosing among the mute, unmute and locked buttons
 * from three reasons the mic can be muted: the user, a conference call and host control. Awake
 * seeds the state from the voice chat manager, then subscribes to four events that OnDestroy
 * unsubscribes. MuteSelfMic and UnmuteSelfMic record the user's choice and raise the events that
 * this component's own handlers turn into button changes, so each flag must be set before its
 * event fires.
 */
using CommonComponent;
using SmartLocalization;
using TMPro;
using UnityEngine;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.LocalMic;
using VRMeeting.Events.PDS;
using VRMeeting.Events.UI;

namespace VRMeeting.SyncMenu.CentralFunction
{
    public class PDSMuteMicFunction : MonoBehaviour
    {
        [SerializeField] private GameObject muteHitTargetObject;
        [SerializeField] private GameObject unmuteHitTargetObject;
        [SerializeField] private GameObject muteButtonObject;
        [SerializeField] private GameObject unmuteButtonObject;
        [SerializeField] private GameObject lockedMuteButtonObject;

        [SerializeField] private TextMeshProUGUI muteHintText;
        [SerializeField] private TextMeshProUGUI unmuteHintText;

        /// <summary>
        /// Set on a host-control mute and cleared on its unmute; while true, a conference-call
        /// unmute leaves the locked button showing.
        /// </summary>
        private bool isHostControlMuted = false;
        /// <summary>
        /// Set and cleared by conference-call events; while true, a host-control unmute keeps the
        /// lock in place.
        /// </summary>
        private bool isConferenceCallMuted = false;
        /// <summary>
        /// The user's own choice, written only by InitState, MuteSelfMic and UnmuteSelfMic; picks
        /// mute or unmute once no lock remains.
        /// </summary>
        private bool isSelfMuted = false;

        private void Awake()
        {
            InitState();
            EventBus.StartListeningEvent<HostControlBeRequestedToMuteEvent>(OnHostControlBeRequestedToMute);
            EventBus.StartListeningEvent<LocalMicMuteEvent>(OnLocalMicMute);
            EventBus.StartListeningEvent<LocalMicUnmuteEvent>(OnLocalMicUnmute);
            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnLanguageSettingsChanged);
        }

        /// <summary>
        /// Refreshes the hint texts on every enable, not only on language-change events.
        /// </summary>
        private void OnEnable()
        {
            ChangeLanguage();
        }

        /// <summary>
        /// Reads the live mute state once; if muted, it marks a self mute and calls OnLocalMicMute
        /// directly to show the unmute button. When unmuted, it leaves the buttons as serialized.
        /// </summary>
        private void InitState()
        {
            Debug.Log($"[PDSMuteMicFunction::InitState] Is mute: {VRMeetingVoiceChatManager.instance.IsLocalPlayerMute()}");
            if (VRMeetingVoiceChatManager.instance.IsLocalPlayerMute())
            {
                isSelfMuted = true;
                OnLocalMicMute(new LocalMicMuteEvent(LocalMicMuteRequester.Self));
            }
        }

        private void OnDestroy()
        {
            EventBus.StopListeningEvent<HostControlBeRequestedToMuteEvent>(OnHostControlBeRequestedToMute);
            EventBus.StopListeningEvent<LocalMicMuteEvent>(OnLocalMicMute);
            EventBus.StopListeningEvent<LocalMicUnmuteEvent>(OnLocalMicUnmute);
            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnLanguageSettingsChanged);
        }

        private void OnLanguageSettingsChanged(PDSSettingsChangedEvent theEvent)
        {
            if (theEvent.settingItemId == SettingsItemId.Language)
            {
                ChangeLanguage();
            }
        }

        private void ChangeLanguage()
        {
            muteHintText.text = LanguageManager.Instance.GetTextValue("STRING_BtnHint_SyncMenu_Mute");
            unmuteHintText.text = LanguageManager.Instance.GetTextValue("STRING_BtnHint_SyncMenu_Unmute");
        }

        /// <summary>
        /// Self mutes swap to the unmute button; conference-call and host-control mutes record
        /// their flag and show only the locked button. isSelfMuted is not touched here.
        /// </summary>
        private void OnLocalMicMute(LocalMicMuteEvent theEvent)
        {
            Debug.Log($"[PDSMuteMicFunction::OnLocalMicMute] Requester: {theEvent.requester}");
            switch (theEvent.requester)
            {
                case LocalMicMuteRequester.Self:
                    muteButtonObject?.SetActive(false);
                    unmuteButtonObject?.SetActive(true);
                    lockedMuteButtonObject?.SetActive(false);
                    break;

                case LocalMicMuteRequester.ConferenceCall:
                    isConferenceCallMuted = true;
                    muteButtonObject?.SetActive(false);
                    unmuteButtonObject?.SetActive(false);
                    lockedMuteButtonObject?.SetActive(true);
                    break;

                case LocalMicMuteRequester.HostControl:
                    isHostControlMuted = true;
                    muteButtonObject?.SetActive(false);
                    unmuteButtonObject?.SetActive(false);
                    lockedMuteButtonObject?.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Self unmutes show the mute button directly. Releasing one lock restores the buttons only
        /// when the other lock is also clear, choosing from isSelfMuted. For example: self mute,
        /// then host mute, then conference mute; the host unmute keeps the lock, and the later
        /// conference unmute shows the unmute button.
        /// </summary>
        private void OnLocalMicUnmute(LocalMicUnmuteEvent theEvent)
        {
            Debug.Log($"[PDSMuteMicFunction::OnLocalMicUnmute] Requester: {theEvent.requester}");
            switch (theEvent.requester)
            {
                case LocalMicMuteRequester.Self:
                    muteButtonObject?.SetActive(true);
                    unmuteButtonObject?.SetActive(false);
                    lockedMuteButtonObject?.SetActive(false);
                    break;

                case LocalMicMuteRequester.ConferenceCall:
                    isConferenceCallMuted = false;
                    //If host control is waiting to be cancelled before, we don't change mic mute state.
                    if (!isHostControlMuted)
                    {
                        muteButtonObject?.SetActive(!isSelfMuted);
                        unmuteButtonObject?.SetActive(isSelfMuted);
                        lockedMuteButtonObject?.SetActive(false);
                    }
                    break;

                case LocalMicMuteRequester.HostControl:
                    isHostControlMuted = false;
                    if (!isConferenceCallMuted)
                    {
                        muteButtonObject?.SetActive(!isSelfMuted);
                        unmuteButtonObject?.SetActive(isSelfMuted);
                        lockedMuteButtonObject?.SetActive(false);
                    }                    
                    break;
            }
        }

        /// <summary>
        /// Only logs the request; buttons change solely through the mute and unmute handlers.
        /// </summary>
        private void OnHostControlBeRequestedToMute(HostControlBeRequestedToMuteEvent theEvent)
        {
            Debug.Log($"[PDSMuteMicFunction::OnHostControlBeRequestedToMute] Is muted: {theEvent.isMute}");
        }

        public void MuteSelfMic()
        {
            // Set before raising the events, so any later lock release already sees the self mute.
            isSelfMuted = true;
            EventBus.TriggerEvent(new MenuItemSelectEvent());
            // The button swap comes from OnLocalMicMute, which subscribes to this event type.
            EventBus.TriggerEvent(new LocalMicMuteEvent(LocalMicMuteRequester.Self));
            EventBus.TriggerEvent(new TelemetryLocalMicMuteEvent());
        }

        public void UnmuteSelfMic()
        {
            // Cleared first, so a later lock release restores the mute button rather than the
            // unmute one.
            isSelfMuted = false;
            EventBus.TriggerEvent(new MenuItemSelectEvent());
            EventBus.TriggerEvent(new LocalMicUnmuteEvent(LocalMicMuteRequester.Self));
            EventBus.TriggerEvent(new TelemetryLocalMicUnmuteEvent());
        }
    }
}
