using CommonComponent;
using UnityEngine;
using VRMeeting.Events.NotificationEvents;
using VRMeeting.Notification;
using Xunit;

namespace VRMeeting.Tests.Start
{
    public class NotificationTests
    {
        private static void Show(string tag, VRMeetingNotificationManager.NotificationPriority priority, float seconds)
        {
            EventBus.TriggerEvent(new ShowNotificationEvent(new VRMeetingNotificationManager.NotificationData.Builder(tag, null, tag)
                .SetPriority(priority).SetDisplayDuration(seconds).Build()));
        }

        [Fact]
        public void ToastsStackByPriority_FadeInAndFadeOutWhenTheirTimeIsUp()
        {
            using (var app = new AppRun(new string[0], "Vive"))
            {
                UnityHost.Run(5);
                Show("low", VRMeetingNotificationManager.NotificationPriority.Low, 1f);
                Show("high", VRMeetingNotificationManager.NotificationPriority.High, 3f);
                UnityHost.Run(40);

                Transform group = VRMeetingNotificationManager.instance.NotificationGroupTransform;
                Assert.Equal(2, group.childCount);
                NotificationController high = group.GetChild(1).GetComponent<NotificationController>();
                NotificationController low = group.GetChild(0).GetComponent<NotificationController>();
                Assert.Equal("high", high.Message);
                Assert.True(high.transform.localPosition.y > low.transform.localPosition.y);
                Assert.Equal(1f, low.GetComponent<CanvasGroup>().alpha);

                UnityHost.Run(60);
                Assert.Equal(1, group.childCount);
                Assert.Contains("[NotificationController] \"low\" faded out", app.Log);
            }
        }

        [Fact]
        public void AToastShownAfterHoursAt144FramesASecondStaysItsTime()
        {
            using (new AppRun(new string[0], "Vive"))
            {
                try
                {
                    // Six hours in the app (Step: Run would keep wall-clock pace while a web request runs), then a
                    // headset at 144 frames a second.
                    UnityHost.FrameTime = 3600f;
                    for (int i = 0; i < 6; i++) UnityHost.Step();
                    UnityHost.FrameTime = 1f / 144f;
                    Show("late", VRMeetingNotificationManager.NotificationPriority.High, 3f);
                    UnityHost.Run(420);

                    Transform group = VRMeetingNotificationManager.instance.NotificationGroupTransform;
                    Assert.Equal(1f, group.GetChild(0).GetComponent<CanvasGroup>().alpha);
                    Assert.True(UnityHost.RunUntil(() => group.childCount == 0, 100));
                }
                finally
                {
                    UnityHost.FrameTime = 1f / 60f;
                }
            }
        }
    }
}
