#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the online room canvas comes in with the room states (see there).
using Photon.Realtime;
using UnityEngine;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.Tests.Start;
using VRMeeting.Tests.Viewer;
using Xunit;

namespace VRMeeting.Tests.Voice
{
    public class VoiceProcessingSwitchTests
    {
        // The viewer's debug panel on the in-room canvas switches echo cancellation, noise suppression and gain control.
        [Fact]
        public void TheRoomCanvasDebugPanelTurnsEchoCancellationNoiseSuppressionAndGainControlOnAndOff()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                OnlineRoomCanvasTests.EnterTheRoomAsViewer(app);
                CommonDebugInfo2DController debug = null;
                Assert.True(UnityHost.RunUntil(() => (debug = Object.FindObjectOfType<CommonDebugInfo2DController>()) != null, 100), "no debug panel");
                VRMeetingVoiceChatManager voice = VRMeetingVoiceChatManager.instance;
                bool aec = voice.IsAECEnabled(), ns = voice.IsNoiseSuppressionEnabled(), agc = voice.IsAGCEnabled();

                Click(debug, "aecButton");
                Click(debug, "noiseSuppressionButton");
                Click(debug, "agcButton");
                Assert.Equal((!aec, !ns, !agc), (voice.IsAECEnabled(), voice.IsNoiseSuppressionEnabled(), voice.IsAGCEnabled()));
                Click(debug, "aecButton");
                Assert.Equal(aec, voice.IsAECEnabled());
            }
            PhotonServerStandIn.Reset();
        }

        private static void Click(CommonDebugInfo2DController debug, string button)
        {
            debug.transform.Find("UIRoot/DebugRoot/" + button).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        }
    }
}
#endif
