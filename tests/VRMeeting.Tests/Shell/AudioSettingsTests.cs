/*
 * Checks the audio settings page's voice test and environment sound controls while Ann, as the
 * signed-in user, has the settings menu open. A voice test started from the page records a voice
 * log and stops her mic from transmitting to the others. Leaving for the help page ends the test
 * at once, and so does the test's own one-minute end; either way transmitting comes back on. The
 * environment sound slider and the mute and unmute buttons drive the mixer's mute state, and the
 * volume is stored when a drag ends. A recorded test plays back until the page is left.
 */
using System.Linq;
using CommonComponent.LogManager;
using Photon.Voice.PUN;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.Tests.Login;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Shell
{
    public class AudioSettingsTests
    {
        [Fact]
        public void TheVoiceTestRecordsWithTheMicMutedToTheOthersAndLeavingThePageEndsIt()
        {
            // AppRun boots the app with no command-line arguments, and disposing it at the end of
            // the block ends the run.
            using (new AppRun(new string[0]))
            {
                // The local mic device goes into the scene before the page opens, because the
                // voice test and the transmit checks below both act on the mic.
                Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.localMicDevicePrefab);
                // Ann is the current user, added with the Myself relationship.
                VRMeetingDataManager.instance.UsersData.AddUser("guid-1", "Ann", UserStatus.Available, UserRelationship.Myself);
                // Ann opens the settings and their audio page.
                PDSSettingsMenuHelper.OpenSettingsMenu(PDSSettingsMenuHelper.SettingsPage.PreviousOpened, LaunchSettingsMenuMethod.Manually);
                PDSGlobalSettingsMenuController settings = Object.FindObjectOfType<PDSGlobalSettingsMenuController>();
                SignInTests.Press(settings, "audioSettingsButton");
                UnityHost.Run(1);
                PDSAudioSettingsMenuController audio = Object.FindObjectOfType<PDSAudioSettingsMenuController>();

                SignInTests.Press(audio, "enabledStartStopButton");
                // Five frames let the press start the recording before its effects are checked.
                UnityHost.Run(5);
                Assert.True(LogManager.instance.IsRecordingVoiceLog());
                // While the test records, the voice network's primary recorder sends nothing to
                // the others.
                Assert.False(PhotonVoiceNetwork.Instance.PrimaryRecorder.TransmitEnabled);
                // The test's button shows its label; the disabled button's is hidden with it.
                Assert.Equal(new[] { "startText" }, audio.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.name).Where(n => n == "startText" || n == "disableButtonStartText"));

                // To the help page.
                SignInTests.Press(settings, "helpSettingsButton");
                // No frames run between the page change and these asserts, so leaving the page
                // stops the recording and restores transmitting in the same call.
                Assert.False(LogManager.instance.IsRecordingVoiceLog());
                Assert.True(PhotonVoiceNetwork.Instance.PrimaryRecorder.TransmitEnabled);

                // Back on the audio page, Ann drags the environment sound slider down to 0: the sound is muted, the mute status
                // shown: she presses it to unmute the environment sound, and the unmute status to mute it again.
                SignInTests.Press(settings, "audioSettingsButton");
                // Setting Slider.value fires its onValueChanged, which is what the mute check
                // reads; at 0 the environment sound counts as muted.
                audio.GetComponentInChildren<UnityEngine.UI.Slider>().value = 0;
                Assert.True(VRMeetingAudioMixerManager.instance.IsEnvironmentSoundSettingsMute());
                SignInTests.Press(audio, "muteStatusButton");
                Assert.False(VRMeetingAudioMixerManager.instance.IsEnvironmentSoundSettingsMute());
                // After an unmute press the page swaps in the unmute status button, which is
                // pressed next to mute again.
                Assert.True(audio.transform.Find("unmuteStatusButton").gameObject.activeSelf);
                SignInTests.Press(audio, "unmuteStatusButton");
                Assert.True(VRMeetingAudioMixerManager.instance.IsEnvironmentSoundSettingsMute());
                // Ann drags the environment sound slider to 40 % and lets it go.
                UnityEngine.UI.Slider volume = audio.GetComponentInChildren<UnityEngine.UI.Slider>();
                volume.value = 40;
                Assert.False(VRMeetingAudioMixerManager.instance.IsEnvironmentSoundSettingsMute());
                // The volume is read back from the settings only after the drag ends, so the
                // end-drag event is what stores it: 40 in, 40 out.
                volume.GetComponent<UnityEngine.EventSystems.EventTrigger>().OnEndDrag(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.Equal(40, PDSSettingsUtils.GetEnvironmentSoundVolume());

                // Ann records a voice test and stops it: the recording plays back; leaving the page stops it, and it does not play again when she comes back.
                SignInTests.Press(audio, "enabledStartStopButton");
                UnityHost.Run(5);
                SignInTests.Press(audio, "enabledStartStopButton");
                AudioSource playback = audio.GetComponentInChildren<AudioSource>();
                // Pressing again stops the recording; playback is allowed up to 30 frames to
                // begin.
                Assert.True(UnityHost.RunUntil(() => playback.isPlaying, 30));
                SignInTests.Press(settings, "helpSettingsButton");
                SignInTests.Press(settings, "audioSettingsButton");
                UnityHost.Run(1);
                // Only one frame runs after coming back, and the playback source is still silent:
                // returning to the page does not restart it.
                Assert.False(playback.isPlaying);

                // Ann lets a voice test run to its end (a minute): her mic is open to the others again.
                SignInTests.Press(audio, "enabledStartStopButton");
                UnityHost.Run(5);
                Assert.False(PhotonVoiceNetwork.Instance.PrimaryRecorder.TransmitEnabled);
                // Up to 4000 frames for the minute-long test to end by itself.
                Assert.True(UnityHost.RunUntil(() => !LogManager.instance.IsRecordingVoiceLog(), 4000));
                // One more frame after the recording ends before the recorder is expected to
                // transmit again.
                UnityHost.Run(1);
                Assert.True(PhotonVoiceNetwork.Instance.PrimaryRecorder.TransmitEnabled);
            }
        }
    }
}
