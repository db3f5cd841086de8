/*
 * Checks that notifications raised on the event bus stack by priority and fade out once their
 * display time is up. Show builds a notification whose tag also serves as its message and fires it
 * as a ShowNotificationEvent. The test then pumps frames and inspects the manager's notification
 * group.
 */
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
            // The tag is passed as both the first and third builder argument, so the test can find
            // each toast by its message.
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
                // Both toasts are still children: the 1 s low one has not expired yet.
                Assert.Equal(2, group.childCount);
                NotificationController high = group.GetChild(1).GetComponent<NotificationController>();
                NotificationController low = group.GetChild(0).GetComponent<NotificationController>();
                Assert.Equal("high", high.Message);
                // The higher-priority toast, added as the second child, is placed above the low
                // one.
                Assert.True(high.transform.localPosition.y > low.transform.localPosition.y);
                Assert.Equal(1f, low.GetComponent<CanvasGroup>().alpha);

                // The 1 s low toast has expired and faded out, while the 3 s high toast remains.
                UnityHost.Run(60);
                Assert.Equal(1, group.childCount);
                Assert.Contains("[NotificationController] \"low\" faded out", app.Log);
            }
        }
    }
}
