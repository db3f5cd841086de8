using System.Linq;
using System.Reflection;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.UI;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Viewer
{
    public class ViewerFlowTests
    {
        /// <summary>Job 1: in the viewer on a PC without a headset, the 2D menu shows the mode canvas when the mode state
        /// is entered; with no VR device the state takes the non-VR mode and the flow goes on to the avatar setup.</summary>
        [Fact]
        public void ModeStateShowsTheModeCanvasAndWithoutHeadsetGoesOnInNonVRMode()
        {
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<VRMeeting2DMenuManager>() != null, 600));
                EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.SelectVRNonVRModeState));

                Assert.True(UnityHost.RunUntil(() => app.StateChanges.Contains("SelectVRNonVRModeState -> SelectAvatarSetupWayState"), 2000));
                Assert.Contains("[VRMeeting2DMenuManager][LoadCanvasByStatus] nowState: SelectVRNonVRModeState", app.Log);
                Assert.True(VRSystem.instance.IsNonVRMode);
            }
        }

            /// <summary>The host's microphone lock toast replaces the self-mute toast, keeps it away while shown and goes after 5 s.</summary>
        [Fact]
        public void HostMicrophoneLockToastHidesSelfMuteAndTimesOut()
        {
            using (new AppRun(new[] { "--ViewerMode" }))
            {
                GameObject canvas = new GameObject("ToastNotificationCanvas");
                canvas.SetActive(false);
                var view = new GameObject("View").AddComponent<ToastNotificationView>();
                view.transform.SetParent(canvas.transform, false);
                var toasts = new GameObject[5];
                for (int i = 0; i < toasts.Length; i++)
                {
                    toasts[i] = new GameObject("Toast" + i);
                    toasts[i].SetActive(false);
                }
                typeof(ToastNotificationView).GetField("notifyObjects", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, toasts);
                var toast = canvas.AddComponent<ToastNotificationController>();
                canvas.SetActive(true);
                GameObject selfMute = toasts[(int)ToastNotificationController.ToastNotify.selfMute];
                GameObject hostLock = toasts[(int)ToastNotificationController.ToastNotify.HostMicrophoneLock];

                toast.DisplaySelfMuteNotification();
                Assert.True(selfMute.activeSelf);
                toast.DisplayHostMicrophoneLockNotification();
                Assert.False(selfMute.activeSelf);
                Assert.True(hostLock.activeSelf);
                toast.DisplaySelfMuteNotification();
                Assert.False(selfMute.activeSelf);

                UnityHost.Run(400);
                Assert.False(hostLock.activeSelf);
            }
        }
    }
}
