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
                // Her long press in the lower left corner opens the panel.
                Input.SetMousePosition(new Vector3(50f, 50f, 0f));
                Input.SetMouseButton(0, true);
                bool opened = UnityHost.RunUntil(() => debug.transform.Find("UIRoot/DebugRoot").gameObject.activeSelf, 300);
                Input.SetMouseButton(0, false);
                Input.SetMousePosition(Vector3.zero);
                Assert.True(opened, "no debug panel after the long press");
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
            Assert.True(debug.transform.Find("UIRoot/DebugRoot/" + button).gameObject.activeInHierarchy, button + " is hidden: no user can press it");
            debug.transform.Find("UIRoot/DebugRoot/" + button).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        }
    }
}
#endif
