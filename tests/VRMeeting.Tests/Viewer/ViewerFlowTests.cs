using System.Reflection;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.UI;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Viewer
{
    public class ViewerFlowTests
    {
        /// <summary>Job 1: in the viewer, the mode selection canvas reports the non-VR choice and hides itself.</summary>
        [Fact]
        public void NonVRClickChoosesViewerModeAndHidesTheCanvas()
        {
            using (new AppRun(new[] { "--ViewerMode" }))
            {
                bool ready = false;
                bool? nonVR = null;
                Callback<VRNonVRModeUIReadyEvent> onReady = e => ready = true;
                Callback<SelectVRNonVRModeEvent> onSelect = e => nonVR = e.isNonVRMode;
                EventBus.StartListeningEvent(onReady);
                EventBus.StartListeningEvent(onSelect);

                GameObject canvas = new GameObject("SelectVRNonVRModeStateCanvas");
                canvas.SetActive(false);
                GameObject uiRoot = new GameObject("UIRoot");
                uiRoot.transform.SetParent(canvas.transform, false);
                uiRoot.AddComponent<SelectVRNonVRModeStateCanvasView>();
                var controller = canvas.AddComponent<SelectVRNonVRModeStateCanvasController>();
                typeof(ViewerModeCanvasController).GetField("uiRootObject", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(controller, uiRoot);
                canvas.SetActive(true);
                UnityHost.Run(2);

                controller.OnNonVRClick();
                EventBus.StopListeningEvent(onReady);
                EventBus.StopListeningEvent(onSelect);

                Assert.True(ready);
                Assert.Equal(1, controller.uiId);
                Assert.True(nonVR);
                Assert.False(uiRoot.activeSelf);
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
