using CommonComponent.LogManager;
using Photon.Voice.PUN;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Shell
{
    public class AudioSettingsTests
    {
        [Fact]
        public void TheVoiceTestRecordsWithTheMicMutedToTheOthersAndLeavingThePageEndsIt()
        {
            using (new AppRun(new string[0]))
            {
                Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.localMicDevicePrefab);
                var page = new GameObject("AudioSettings");
                page.AddComponent<PDSAudioSettingsMenuView>();
                var settings = page.AddComponent<PDSAudioSettingsMenuController>();
                // The recording animation of the page's prefab.
                page.transform.Find("animationStartObj").gameObject.AddComponent<Animator>();
                UnityHost.Run(1);

                settings.OnTestVoiceQualityButtonPressed();
                UnityHost.Run(5);
                Assert.True(LogManager.instance.IsRecordingVoiceLog());
                Assert.False(PhotonVoiceNetwork.Instance.PrimaryRecorder.TransmitEnabled);

                page.SetActive(false);
                Assert.False(LogManager.instance.IsRecordingVoiceLog());
                Assert.True(PhotonVoiceNetwork.Instance.PrimaryRecorder.TransmitEnabled);

                settings.OnSliderValueChanged(0);
                Assert.True(VRMeetingAudioMixerManager.instance.IsEnvironmentSoundSettingsMute());
            }
        }
    }
}
