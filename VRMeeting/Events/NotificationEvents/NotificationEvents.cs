/*
 * Notification messages: cancel, fade in and fade out name a notification by string tag, show
 * carries a full NotificationData, and two empty classes mark that a user-join notification was
 * shown and that a keyboard notification occurred.
 */
namespace VRMeeting.Events.NotificationEvents
{
    public class CancelNotificationEvent
    {
        public readonly string notificationTag;

        public CancelNotificationEvent(string notificationTag)
        {
            this.notificationTag = notificationTag;
        }
    }

    /// <summary>
    /// Cancel and the two fade events share one shape, a readonly tag, so only the class type tells
    /// them apart.
    /// </summary>
    public class FadeInNotificationEvent
    {
        public readonly string notificationTag;

        public FadeInNotificationEvent(string notificationTag)
        {
            this.notificationTag = notificationTag;
        }
    }

    public class FadeOutNotificationEvent
    {
        public readonly string notificationTag;

        public FadeOutNotificationEvent(string notificationTag)
        {
            this.notificationTag = notificationTag;
        }
    }

    public class ShowNotificationEvent
    {
        public readonly Notification.VRMeetingNotificationManager.NotificationData data;

        public ShowNotificationEvent(Notification.VRMeetingNotificationManager.NotificationData data)
        {
            this.data = data;
        }
    }

    public class UserJoinNotificationShownEvent { }

    public class KeyboardNotificationEvent { }
}
