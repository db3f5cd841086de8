/*
 * Drives the audio settings menu's labels and its record-then-play voice test display, using
 * localized text from LanguageManager. A caller is expected to switch states by calling
 * DisplayDuringTestingVoiceQuality when recording starts, DisplayDuringPlayingVoiceQuality with
 * the recorded clip, and DisplayBeforeTestingVoiceQuality to return to idle. The recording and
 * playback states each start a repeating Unity Invoke that advances the shared
 * recordingOrPlayingTime counter and writes it as mm:ss. Playback ends itself: once the audio
 * source stops, the playback tick calls the idle method, which cancels both repeating invokes.
 */
using UnityEngine;
using TMPro;
using SmartLocalization;

namespace VRMeeting.Menu
{
    public class PDSAudioSettingsMenuView : MenuView
    {
        /// <summary>
        /// The key strings also serve as fallback text: the Display methods write the raw key when
        /// the lookup returns null or empty, while ChangeLanguage keeps the current text instead.
        /// </summary>
        private const string audioDevicesLocalizationKey = "STRING_SettingsMenu_Audio_AudioDevices";
        private const string testVoiceQualityLocalizationKey = "STRING_SettingsMenu_Audio_TestVoiceQuality";
        private const string testVoiceQualityDetailLocalizationKey = "STRING_SettingsMenu_Audio_TestVoiceQuality_Detail";
        private const string startLocalizationKey = "STRING_SettingsMenu_Audio_TestVoiceQuality_Button_Start";
        private const string stopLocalizationKey = "STRING_SettingsMenu_Audio_TestVoiceQuality_Button_Stop";
        private const string recordingLocalizationKey = "STRING_SettingsMenu_Audio_TestVoiceQuality_Status_Recording";
        private const string playingLocalizationKey = "STRING_SettingsMenu_Audio_TestVoiceQuality_Status_Playing";
        private const string environmentLocalizationKey = "STRING_SettingsMenu_Audio_Environment";
        private const string soundEffectLocalizationKey = "STRING_SettingsMenu_Audio_SoundEffect";
        private const string soundEffectDetailLocalizationKey = "STRING_SettingsMenu_Audio_SoundEffect_Detail";
        
        /// <summary>
        /// Assigned in the Inspector; most uses are null-checked so a missing reference skips that
        /// label rather than throwing.
        /// </summary>
        [SerializeField] private TextMeshProUGUI audioDevicesText;
        [SerializeField] private TextMeshProUGUI testVoiceQualityText;
        [SerializeField] private TextMeshProUGUI testVoiceQualityDetailText;
        [SerializeField] private TextMeshProUGUI startText;
        /// <summary>
        /// Label on the greyed-out start/stop button variant, given the same start text as the
        /// enabled one.
        /// </summary>
        [SerializeField] private TextMeshProUGUI disableButtonStartText;
        [SerializeField] private TextMeshProUGUI recordingText;
        [SerializeField] private TextMeshProUGUI recordOrPlayTimeText;
        [SerializeField] private TextMeshProUGUI environmentText;
        [SerializeField] private TextMeshProUGUI soundEffectText;
        [SerializeField] private TextMeshProUGUI soundEffectDetailText;
        
        /// <summary>
        /// Animated object turned on and restarted from its "Take 001" state during both recording
        /// and playback.
        /// </summary>
        [SerializeField] private GameObject animationStartObj;
        [SerializeField] private GameObject animationStopObj;
        /// <summary>
        /// Plays the recorded clip back; its isPlaying flag decides when the playback timer stops.
        /// </summary>
        [SerializeField] private AudioSource afterRecordingVoiceAudioSource;

        /// <summary>
        /// Shown as an exclusive pair through SetStartStopButtonEnable, so exactly one of the two
        /// is active when both are assigned.
        /// </summary>
        [SerializeField] private GameObject enabledStartStopButton;
        [SerializeField] private GameObject disabledStartStopButton;

        [SerializeField] private GameObject muteStatusButton;
        [SerializeField] private GameObject unmuteStatusButton;

        // 更新聲音錄製cd時間
        private float voiceRecordingTimeTextUpdateInterval = 1f;
        // 錄製中的聲音文字時間
        private float recordingOrPlayingTime;
        // 錄到的聲音文字播放總時間
        private float voiceAudioClipLength;
        // 更新聲音回放cd時間
        private float voicePlayingTimeTextUpdateInterval = 0.1f;

        /// <summary>
        /// Refreshes every static label from the current language; a label keeps its existing text
        /// when the lookup is empty.
        /// </summary>
        public void ChangeLanguage()
        {
            string localizationText = LanguageManager.Instance.GetTextValue(testVoiceQualityLocalizationKey);
            if (testVoiceQualityText != null)
            {
                testVoiceQualityText.text = string.IsNullOrEmpty(localizationText) ? testVoiceQualityText.text : localizationText;
            }

            localizationText = LanguageManager.Instance.GetTextValue(testVoiceQualityDetailLocalizationKey);
            if (testVoiceQualityDetailText != null)
            {
                testVoiceQualityDetailText.text = string.IsNullOrEmpty(localizationText) ? testVoiceQualityDetailText.text : localizationText;
            }

            localizationText = LanguageManager.Instance.GetTextValue(startLocalizationKey);
            if (startText != null)
            {
                startText.text = string.IsNullOrEmpty(localizationText) ? startText.text : localizationText;
            }

            localizationText = LanguageManager.Instance.GetTextValue(recordingLocalizationKey);
            if (recordingText != null)
            {
                recordingText.text = string.IsNullOrEmpty(localizationText) ? recordingText.text : localizationText;
            }

            // The disabled button variant reuses the start key so both button variants read the
            // same.
            localizationText = LanguageManager.Instance.GetTextValue(startLocalizationKey);
            if (disableButtonStartText != null)
            {
                disableButtonStartText.text = string.IsNullOrEmpty(localizationText) ? disableButtonStartText.text : localizationText;
            }

            localizationText = LanguageManager.Instance.GetTextValue(audioDevicesLocalizationKey);
            if (audioDevicesText != null)
            {
                audioDevicesText.text = string.IsNullOrEmpty(localizationText) ? audioDevicesText.text : localizationText;
            }

            localizationText = LanguageManager.Instance.GetTextValue(environmentLocalizationKey);
            if (environmentText != null)
            {
                environmentText.text = string.IsNullOrEmpty(localizationText) ? environmentText.text : localizationText;
            }

            localizationText = LanguageManager.Instance.GetTextValue(soundEffectLocalizationKey);
            if (soundEffectText != null)
            {
                soundEffectText.text = string.IsNullOrEmpty(localizationText) ? soundEffectText.text : localizationText;
            }

            localizationText = LanguageManager.Instance.GetTextValue(soundEffectDetailLocalizationKey);
            if (soundEffectDetailText != null)
            {
                soundEffectDetailText.text = string.IsNullOrEmpty(localizationText) ? soundEffectDetailText.text : localizationText;
            }
        }

        // 開始測試聲音 按鈕顯示
        public void DisplayDuringTestingVoiceQuality()
        {
            // The button label changes to the stop text while recording, falling back to the stop
            // key itself.
            var localizationText = LanguageManager.Instance.GetTextValue(stopLocalizationKey);
            if (startText != null)
            {
                startText.text = string.IsNullOrEmpty(localizationText) ? stopLocalizationKey : localizationText;
            }

            if (recordingText != null)
            {
                localizationText = LanguageManager.Instance.GetTextValue(recordingLocalizationKey);
                recordingText.text = string.IsNullOrEmpty(localizationText) ? recordingLocalizationKey : localizationText;
            }

            if (animationStartObj != null)
            {
                animationStartObj.SetActive(true);
                var animator = animationStartObj.GetComponent<Animator>();
                // Speed is set back to 1 and the state replayed so the animation restarts from its
                // beginning each time.
                animator.speed = 1;
                animator.Play("Take 001");
            }

            if (animationStopObj != null)
            {
                animationStopObj.SetActive(false);
            }

            // Resetting before InvokeRepeating means the first tick, fired with zero delay, shows
            // "00:00".
            recordingOrPlayingTime = 0;
            InvokeRepeating(nameof(UpdateVoiceRecordingTimeText), 0, voiceRecordingTimeTextUpdateInterval);
        }

        // 測試聲音 按鈕顯示
        public void DisplayBeforeTestingVoiceQuality()
        {
            var localizationText = LanguageManager.Instance.GetTextValue(startLocalizationKey);
            if (startText != null)
            {
                startText.text = string.IsNullOrEmpty(localizationText) ? startLocalizationKey : localizationText;
            }

            if (recordingText != null)
            {
                recordingText.text = "";
            }

            if (animationStartObj != null)
            {
                animationStartObj.SetActive(false);
            }

            if (animationStopObj != null)
            {
                animationStopObj.SetActive(false);
            }

            // Stops any playback still running so a reset mid-playback silences it at once.
            if (afterRecordingVoiceAudioSource.isPlaying)
            {
                afterRecordingVoiceAudioSource.Stop();
            }

            recordOrPlayTimeText.text = "";
            SetStartStopButtonEnable(true);

            // Both timers are cancelled, since this method is reached from either recording or
            // playback.
            CancelInvoke(nameof(UpdateVoiceRecordingTimeText));
            CancelInvoke(nameof(UpdateVoiceCurrentPlayingTimeText));
        }

        // 播放錄製的聲音 按鈕顯示
        public void DisplayDuringPlayingVoiceQuality(AudioClip audioClip)
        {
            // The recording timer must stop first, otherwise both ticks would keep advancing the
            // shared counter.
            CancelInvoke(nameof(UpdateVoiceRecordingTimeText));

            var localizationText = LanguageManager.Instance.GetTextValue(startLocalizationKey);
            if (startText != null)
            {
                startText.text = string.IsNullOrEmpty(localizationText) ? startLocalizationKey : localizationText;
            }

            if (recordingText != null)
            {
                localizationText = LanguageManager.Instance.GetTextValue(playingLocalizationKey);
                recordingText.text = string.IsNullOrEmpty(localizationText) ? playingLocalizationKey : localizationText;
            }

            if (animationStartObj != null)
            {
                animationStartObj.SetActive(true);
                var animator = animationStartObj.GetComponent<Animator>();
                animator.speed = 1;
                animator.Play("Take 001");
            }

            if (animationStopObj != null)
            {
                animationStopObj.SetActive(false);
            }

            // The disabled button variant is shown, so the test cannot be restarted while the clip
            // plays.
            SetStartStopButtonEnable(false);

            afterRecordingVoiceAudioSource.clip = audioClip;
            // With a null clip nothing starts, so the first playback tick finds the source idle
            // and returns the menu to its idle state.
            if (audioClip != null)
            {
                afterRecordingVoiceAudioSource.PlayOneShot(audioClip);
            }

            recordingOrPlayingTime = 0;
            // Ticks every 0.1 seconds; the text shows only whole seconds, e.g. after 15 ticks the
            // counter is 1.5 and reads "00:01".
            InvokeRepeating(nameof(UpdateVoiceCurrentPlayingTimeText), 0, voicePlayingTimeTextUpdateInterval);
        }

        // enable開始/結束 按鈕
        private void SetStartStopButtonEnable(bool enable)
        {
            // Each object is null-checked on its own, so a missing one does not stop the other
            // from toggling.
            if (enabledStartStopButton != null)
            {
                enabledStartStopButton.SetActive(enable);
            }

            if (disabledStartStopButton != null)
            {
                disabledStartStopButton.SetActive(!enable);
            }
        }

        // 更新音訊時間文字（錄音中）
        private void UpdateVoiceRecordingTimeText()
        {
            // 錄音中計時
            DisplayDuringRecordingVoiceTimeText(recordingOrPlayingTime);
            // Display happens before the increment, so with the 1 second interval the text reads
            // 00:00, 00:01, 00:02 on successive ticks.
            recordingOrPlayingTime += voiceRecordingTimeTextUpdateInterval;
        }

        // 顯示音訊時間文字（錄音中）
        public void DisplayDuringRecordingVoiceTimeText(float currentRecordingTime)
        {
            if (recordOrPlayTimeText != null)
            {
                // Zero or negative times write a fixed "00:00"; positive values go through
                // SecondsToMinutes.
                if (currentRecordingTime > 0)
                {
                    recordOrPlayTimeText.text = SecondsToMinutes(currentRecordingTime);
                }
                else
                {
                    recordOrPlayTimeText.text = "00:00";
                }
            }
        }

        // 更新音訊時間文字（回放中）
        private void UpdateVoiceCurrentPlayingTimeText()
        {
            // Polling isPlaying is what ends playback: the first tick after the clip finishes
            // calls DisplayBeforeTestingVoiceQuality, which cancels this repeating call.
            if (afterRecordingVoiceAudioSource.isPlaying)
            {
                DisplayPlayingingVoiceTimeText(recordingOrPlayingTime);
                recordingOrPlayingTime += voicePlayingTimeTextUpdateInterval;
            }
            else
            {
                DisplayBeforeTestingVoiceQuality();
            }
        }

        // 顯示音訊時間文字（回放中）
        private void DisplayPlayingingVoiceTimeText(float audioClipLength)
        {
            // The argument is the elapsed playback counter, not the clip's length; values of zero
            // or less show "00:00".
            if (audioClipLength > 0)
            {
                recordOrPlayTimeText.text = SecondsToMinutes(audioClipLength);
            }
            else
            {
                recordOrPlayTimeText.text = "00:00";
            }
        }

        // 將秒數換成 mm:ss
        private string SecondsToMinutes(float seconds)
        {
            // The first part holds whole minutes and the second whole seconds, each floored and
            // zero-padded to two digits; e.g. 75.4 gives "01" and "15", returning "01:15", and
            // 3600 gives "60:00".
            string sec = Mathf.Floor(seconds / 60).ToString("00");
            string min = Mathf.Floor(seconds % 60).ToString("00");
            string result = sec + ":" + min;

            return result;
        }

        /// <summary>
        /// Shows the mute object when isMute is true and the unmute object otherwise, keeping the
        /// pair mutually exclusive.
        /// </summary>
        public void DisplayMuteStatusButton(bool isMute)
        {
            if (muteStatusButton != null)
            {
                muteStatusButton.SetActive(isMute);
            }

            if (unmuteStatusButton != null)
            {
                unmuteStatusButton.SetActive(!isMute);
            }
        }
    }
}
