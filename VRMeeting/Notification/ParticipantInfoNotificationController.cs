/*
 * Shows a timed notification about a participant. Each Set method requests the user's avatar
 * snapshot and fills in the message text; once the snapshot request finishes, it fades the
 * notification in and schedules its fade-out. Awake fetches the view on the same GameObject and
 * makes it transparent, so the Set methods need Awake to have run first. The onDestroyedCallback
 * passed in runs only when the fade-out completes.
 */
using System;
using System.Collections;
using UnityEngine;
using VRMeeting.Users;

namespace VRMeeting.Notification
{
    public class ParticipantInfoNotificationController : MonoBehaviour
    {
        private ParticipantInfoNotificationView notificationView;

        public void SetMeetingRoomNotificationInfo(User user, float displayDuration, Action onNotificationLoadedCallback, Action onDestroyedCallback)
        {
            // The loaded callback fires whether the snapshot loads or fails, so the notification
            // always appears once the request reports back.
            notificationView.SetSnapshot(user, () =>
            {
                onNotificationLoadedCallback?.Invoke();
                FadeIn();
                StartCoroutine(DelayDestroy(displayDuration, onDestroyedCallback));
            });
            notificationView.SetMessage(user.Profile.Name, SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Notification_UserJoin"));
        }

        public void SetPersonalOfficeNotification(string sKey, string[] names, User user, float displayDuration, Action onNotificationLoadedCallback, Action onDestroyedCallback)
        {
            notificationView.SetSnapshot(user, () =>
            {
                onNotificationLoadedCallback?.Invoke();
                FadeIn();
                StartCoroutine(DelayDestroy(displayDuration, onDestroyedCallback));
            });
            notificationView.SetPersonalOfficeMessage(names, SmartLocalization.LanguageManager.Instance.GetTextValue(sKey));
        }

        public void SetSafeZoneNotification(User user, string sKey, float displayDuration, Action onNotificationLoadedCallback, Action onDestroyedCallback)
        {
            notificationView.SetSnapshot(user, () =>
            {
                onNotificationLoadedCallback?.Invoke();
                FadeIn();
                StartCoroutine(DelayDestroy(displayDuration, onDestroyedCallback));
            });
            // The localized string is used as a format string, with the user's name filling {0}.
            notificationView.SetFormatMessage(SmartLocalization.LanguageManager.Instance.GetTextValue(sKey), user.Profile.Name);
        }

        public void FadeIn()
        {
            notificationView.FadeIn();
        }

        public void FadeOut(Action callback)
        {
            notificationView.FadeOut(callback);
        }

        #region Unity function
        private void Awake()
        {
            notificationView = this.GetComponent<ParticipantInfoNotificationView>();
            notificationView.SetAlpha(0f);
        }
        #endregion

        #region Private method
        private IEnumerator DelayDestroy(float time, Action onDestroyedCallback)
        {
            // WaitForSeconds uses scaled time. If this GameObject is deactivated, the coroutine
            // stops, and neither the fade-out nor its callback runs.
            yield return new WaitForSeconds(time);
            FadeOut(onDestroyedCallback);
        }
        #endregion
    }
}
