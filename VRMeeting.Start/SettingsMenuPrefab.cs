using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;

namespace VRMeeting.Start
{
    /// <summary>
    /// The settings menu prefab PDSSettingsMenuHelper opens (Resources "PDSGlobalSettingsMenu"): the global settings
    /// menu following the user, with its privacy (shown first), general, language, audio and help pages.
    /// </summary>
    internal static class SettingsMenuPrefab
    {
        public static void Register()
        {
            GameObject menu = UnityHost.NewPrefab("PDSGlobalSettingsMenu");
            menu.AddComponent<PDSGlobalSettingsMenuView>();
            menu.AddComponent<CameraRigTracker>();
            PDSGlobalSettingsMenuController controller = menu.AddComponent<PDSGlobalSettingsMenuController>();
            // The page tabs open their pages.
            VRMeetingStart.WireClicks(menu.transform, ("privacySettingsButton", controller.OnPrivacySettingPressed),
                ("generalSettingsButton", controller.OnGeneralSettingPressed), ("languageSettingsButton", controller.OnLanguageSettingPressed),
                ("audioSettingsButton", controller.OnAudioSettingPressed), ("helpSettingsButton", controller.OnHelpSettingPressed));
            // The version warning (shown while the service is newer than the app) opens the update board.
            VRMeetingStart.Button(menu.transform.Find("versionWarningButton").gameObject);
            VRMeetingStart.WireClicks(menu.transform, ("versionWarningButton", controller.OnVersionWarningButtonPressed));
            // The close button closes the settings.
            GameObject closeButton = new GameObject("closeButton");
            closeButton.transform.SetParent(menu.transform, false);
            VRMeetingStart.Button(closeButton);
            VRMeetingStart.WireClicks(menu.transform, ("closeButton", controller.OnCloseButtonPressed));

            VRMeetingStart.Wire(controller, "privacySettingsMenuController", Page<PDSPrivacySettingsMenuController>(menu, "PrivacySettings", null, true));
            VRMeetingStart.Wire(controller, "generalSettingsMenuController", Page<PDSGeneralSettingsMenuController>(menu, "GeneralSettings", typeof(PDSGeneralSettingsMenuView)));
            VRMeetingStart.Wire(controller, "languageSettingsMenuController", Page<PDSLanguageSettingsMenuController>(menu, "LanguageSettings", typeof(PDSLanguageSettingsMenuView)));
            PDSAudioSettingsMenuController audio = Page<PDSAudioSettingsMenuController>(menu, "AudioSettings", typeof(PDSAudioSettingsMenuView));
            GameObject recordingAnimation = new GameObject("animationStartObj");
            recordingAnimation.transform.SetParent(audio.transform, false);
            recordingAnimation.AddComponent<Animator>();
            VRMeetingStart.Wire(audio.GetComponent<PDSAudioSettingsMenuView>(), "animationStartObj", recordingAnimation);
            // The voice test's playback source: the view plays the recording on it itself, not on the page's opening.
            AudioSource playback = new GameObject("afterRecordingVoiceAudioSource").AddComponent<AudioSource>();
            playback.transform.SetParent(audio.transform, false);
            playback.playOnAwake = false;
            VRMeetingStart.Wire(audio.GetComponent<PDSAudioSettingsMenuView>(), "afterRecordingVoiceAudioSource", playback);
            // The environment sound volume slider goes over the volume in percent and sets it when it moves; let go after
            // a drag (its event trigger), it keeps the volume in the user's settings.
            Slider volumeSlider = new GameObject("environmentSoundVolumeSlider").AddComponent<Slider>();
            volumeSlider.transform.SetParent(audio.transform, false);
            VRMeetingStart.Wire(volumeSlider, "m_MaxValue", 100f);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(volumeSlider.onValueChanged, audio.OnSliderValueChanged);
            var release = new UnityEngine.EventSystems.EventTrigger.Entry { eventID = UnityEngine.EventSystems.EventTriggerType.EndDrag };
            UnityEditor.Events.UnityEventTools.AddVoidPersistentListener(release.callback, audio.OnSliderValueStopChange);
            volumeSlider.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Add(release);
            VRMeetingStart.Wire(audio, "environmentSoundVolumeSlider", volumeSlider);
            // The voice test's button starts and stops the test; the environment sound's mute status buttons (the one of the
            // state shown) switch it.
            foreach (string button in new[] { "enabledStartStopButton", "muteStatusButton", "unmuteStatusButton" })
            {
                VRMeetingStart.Button(audio.transform.Find(button).gameObject);
            }
            // The voice test's two start buttons (the disabled one shown while the recording plays) each hold their label.
            foreach (var (button, label) in new[] { ("enabledStartStopButton", "startText"), ("disabledStartStopButton", "disableButtonStartText") })
            {
                VRMeetingStart.Wire(audio.GetComponent<PDSAudioSettingsMenuView>(), label, WindowsPrefabs.Child(audio.transform.Find(button).gameObject, label).AddComponent<TMPro.TextMeshProUGUI>());
            }
            VRMeetingStart.WireClicks(audio.transform, ("enabledStartStopButton", audio.OnTestVoiceQualityButtonPressed),
                ("muteStatusButton", audio.OnEnvironmentSoundMutePressed), ("unmuteStatusButton", audio.OnEnvironmentSoundUnmutePressed));
            VRMeetingStart.Wire(controller, "audioSettingsMenuController", audio);
            VRMeetingStart.Wire(controller, "helpSettingsMenuController", Page<PDSHelpSettingsMenuController>(menu, "HelpSettings", typeof(PDSHelpSettingsMenuView)));

            Resources.Register("PDSGlobalSettingsMenu", menu);
        }

        private static T Page<T>(GameObject menu, string name, System.Type viewType, bool shown = false) where T : MenuController
        {
            GameObject page = new GameObject(name);
            page.transform.SetParent(menu.transform, false);
            page.SetActive(shown);
            if (viewType != null)
            {
                page.AddComponent(viewType);
            }
            return page.AddComponent<T>();
        }
    }
}
