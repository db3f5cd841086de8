/*
 * Controls the audio settings page. On each enable it sends a menu focus event, resets the view to
 * the pre-test layout, and copies the model's environment-sound mute state and volume into the
 * view and slider. On disable it sends a leave-focus event and aborts any voice test. The
 * voice-quality test is a toggle: it mutes the local microphone under the AudioSettingVoiceQuality
 * reason, records through LogManager, and later unmutes under that same reason. isRecording and
 * leaveQualityTest coordinate the button, leaving the page, and the recording-complete callback.
 * Mute and volume changes go straight to VRMeetingAudioMixerManager, while the model's volume
 * updates only when slider dragging ends.
 */
using System;
using CommonComponent;
using CommonComponent.LogManager;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Events.LocalMic;
using VRMeeting.Events.Log;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.UI;

namespace VRMeeting.Menu
{

    public class PDSAudioSettingsMenuController : MenuController
    {
        [SerializeField] private Slider environmentSoundVolumeSlider;
        /// <summary>
        /// Assigned by SetMenuView through an as-cast, so a view of another type leaves it null.
        /// </summary>
        private PDSAudioSettingsMenuView audioSettingsMenuView;
        private PDSAudioSettingsMenuModel audioSettingsMenuModel;
        /// <summary>
        /// True from the start of a test recording until it is stopped, aborted or completed.
        /// </summary>
        private bool isRecording = false;
        /// <summary>
        /// Cleared on enable and set when the page is left, so a recording-complete callback that
        /// arrives afterwards does nothing.
        /// </summary>
        private bool leaveQualityTest = false;

        protected override void Awake()
        {
            base.Awake();
        }
        
        protected void OnDestroy()
        {
        }
        
        public override void Open(Action openCompleteCallback = null)
        {
            base.Open(openCompleteCallback);
        }
            
        public override void Close(Action closeCompleteCallback = null)
        {
            base.Close(closeCompleteCallback);
        }

        protected override void SetMenuView(MenuView view)
        {
            audioSettingsMenuView = view as PDSAudioSettingsMenuView;
        }

        protected override void CreateMenuModel()
        {
            audioSettingsMenuModel = new PDSAudioSettingsMenuModel();
        }
        
        /// <summary>
        /// Uses the view and model without null checks, so both must be set before the first
        /// enable.
        /// </summary>
        protected virtual void OnEnable()
        {
            leaveQualityTest = false;

            EventBus.TriggerEvent(new MenuFocusEvent(gameObject.name));
            
            audioSettingsMenuView.ChangeLanguage();
            audioSettingsMenuView.DisplayBeforeTestingVoiceQuality();
            audioSettingsMenuView.DisplayMuteStatusButton(audioSettingsMenuModel.EnvironmentSoundMute);

            if (environmentSoundVolumeSlider != null)
            {
                // SetValueWithoutNotify skips the slider's change events, so restoring the stored
                // volume triggers no change handler.
                environmentSoundVolumeSlider.SetValueWithoutNotify(audioSettingsMenuModel.EnvironmentSoundVolume);
            }

            // Telemetry
            EventBus.TriggerEvent(new TelemetryFunnelPageEvent(Telemetry.VRMeetingTelemetryDefinition.Funnel.VR_Page_Menu_Settings_Audio));
        }

        protected virtual void OnDisable()
        {
            EventBus.TriggerEvent(new MenuLeaveFocusEvent(gameObject.name));
            
            LeaveTestingVoiceQuality();
        }
        
        /// <summary>
        /// A second press stops recording early and lifts the mic mute without resetting the view.
        /// A first press switches the view to testing, mutes the mic, broadcasts
        /// StartRecordingVoiceLogEvent, and starts recording with OnRecordingVoiceCompletely as the
        /// callback.
        /// </summary>
        public void OnTestVoiceQualityButtonPressed()
        {
            if (isRecording)
            {
                Debug.Log("[PDSAudioSettingsMenuController][OnTestVoiceQualityButtonPressed] Stop recording voice for quality test.");
                isRecording = false;
                
                LogManager.instance.StopRecordingVoiceLog();

                EventBus.TriggerEvent(new LocalMicUnmuteEvent(LocalMicMuteReasonID.AudioSettingVoiceQuality));
            }
            else
            {
                Debug.Log("[PDSAudioSettingsMenuController][OnTestVoiceQualityButtonPressed] Start recording voice for quality test.");
                isRecording = true;
                
                audioSettingsMenuView.DisplayDuringTestingVoiceQuality();
                EventBus.TriggerEvent(new LocalMicMuteEvent(LocalMicMuteReasonID.AudioSettingVoiceQuality));

                EventBus.TriggerEvent(new StartRecordingVoiceLogEvent());

                LogManager.instance.StartRecordingVoiceLog(OnRecordingVoiceCompletely);
            }
        }

        /// <summary>
        /// Unlike a second button press, leaving also deletes the recorded clip and returns the
        /// view to its pre-test layout. leaveQualityTest is set even when nothing is recording.
        /// </summary>
        public void LeaveTestingVoiceQuality()
        {
            leaveQualityTest = true;
            
            if (isRecording)
            {
                Debug.Log("[PDSAudioSettingsMenuController][LeaveTestingVoiceQuality] Stop voice quality test due to leave audio setting page.");
                isRecording = false;
                
                LogManager.instance.StopRecordingVoiceLog();
                LogManager.instance.DeleteVoiceLogAudioClip();
                audioSettingsMenuView.DisplayBeforeTestingVoiceQuality();
                EventBus.TriggerEvent(new LocalMicUnmuteEvent(LocalMicMuteReasonID.AudioSettingVoiceQuality));
            }
        }
        
        /// <summary>
        /// Does nothing once the page has been left. Otherwise it ends the test, lifts the mic
        /// mute, and plays the clip back, or falls back to the pre-test view when no clip exists.
        /// </summary>
        public void OnRecordingVoiceCompletely()
        {
            if (leaveQualityTest == false)
            {
                isRecording = false;
                EventBus.TriggerEvent(new LocalMicUnmuteEvent(LocalMicMuteReasonID.AudioSettingVoiceQuality));
                
                if (LogManager.instance.VoiceLogAudioClip != null)
                {
                    audioSettingsMenuView.DisplayDuringPlayingVoiceQuality(LogManager.instance.VoiceLogAudioClip);
                }
                else
                {
                    Debug.LogError("[PDSAudioSettingsMenuController][OnRecordingVoiceCompletely] The recording audio clip is null.");
                    audioSettingsMenuView.DisplayBeforeTestingVoiceQuality();
                }
            }
        }
        
        /// <summary>
        /// Unmutes environment sound: the view button, the model and the mixer all receive false.
        /// </summary>
        public void OnEnvironmentSoundMutePressed()
        {
            Debug.Log("[PDSAudioSettingsMenuController][OnEnvironmentSoundMute] Unmute environment sound.");
            
            audioSettingsMenuView.DisplayMuteStatusButton(false);
            
            audioSettingsMenuModel.EnvironmentSoundMute = false;
            VRMeetingAudioMixerManager.instance.SetEnvironmentSoundMuteAndSavePlayerPrefs(false);
        }

        /// <summary>
        /// Mutes environment sound: the view button, the model and the mixer all receive true.
        /// </summary>
        public void OnEnvironmentSoundUnmutePressed()
        {
            Debug.Log("[PDSAudioSettingsMenuController][OnEnvironmentSoundUnmute] Mute environment sound.");
            
            audioSettingsMenuView.DisplayMuteStatusButton(true);
            
            audioSettingsMenuModel.EnvironmentSoundMute = true;
            VRMeetingAudioMixerManager.instance.SetEnvironmentSoundMuteAndSavePlayerPrefs(true);
        }

        /// <summary>
        /// Every value change applies live. A value of 0 mutes the mixer if it isn't muted already;
        /// any other value unmutes it if muted; the volume is passed on either way. So dragging
        /// from 0 to 25 unmutes on the first nonzero value. The model is not touched here.
        /// </summary>
        public void OnSliderValueChanged(float value)
        {
            // Set mute when value equals to 0
            if (value == 0)
            {
                if (!VRMeetingAudioMixerManager.instance.IsEnvironmentSoundMute())
                {
                    audioSettingsMenuView.DisplayMuteStatusButton(true);
                    VRMeetingAudioMixerManager.instance.SetEnvironmentSoundMuteAndSavePlayerPrefs(true);
                    Debug.Log("[PDSAudioSettingsMenuController][OnSliderValueChanged] Mute environment sound due to volume is 0.");
                }
            }
            else
            {
                if (VRMeetingAudioMixerManager.instance.IsEnvironmentSoundMute())
                {
                    audioSettingsMenuView.DisplayMuteStatusButton(false);
                    VRMeetingAudioMixerManager.instance.SetEnvironmentSoundMuteAndSavePlayerPrefs(false);
                    Debug.Log("[PDSAudioSettingsMenuController][OnSliderValueChanged] Unmute environment sound due to user changes volume.");
                }
            }
            
            VRMeetingAudioMixerManager.instance.SetEnvironmentSoundVolumeAndSavePlayerPrefs(value);
        }
        
        /// <summary>
        /// Commits the drag to the model. The slider value is truncated to an int (37.8 becomes
        /// 37), and the model's mute flag is true exactly when that int is 0.
        /// </summary>
        public void OnSliderValueStopChange()
        {
            Debug.Log("[PDSAudioSettingsMenuController][OnSliderValueStopChange] Save final volume(%) " + ((int)environmentSoundVolumeSlider.value));
            
            audioSettingsMenuModel.EnvironmentSoundVolume = (int)environmentSoundVolumeSlider.value;
            audioSettingsMenuModel.EnvironmentSoundMute = (audioSettingsMenuModel.EnvironmentSoundVolume == 0) ? true : false;
        }
    }
}
