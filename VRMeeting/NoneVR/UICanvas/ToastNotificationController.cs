/*
 * Shows the viewer's toasts: a self-mute toast that stays until hidden, and four host toasts that
 * each show a lock or unlock text. Each host toast hides itself after NOTIFY_DISPLAY_DURATION
 * seconds. Each host toast has its own timer, set to that duration when shown and counted down in
 * Update by frame time. The self-mute and host microphone toasts exclude each other: showing the
 * host one hides self-mute, and self-mute is not shown while the host one is visible. Texts are
 * refreshed on enable and when the language setting changes.
 */
using CommonComponent;
using static CommonComponent.EventBus;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Events.PDS;
using VRMeeting.Menu;
//using VRMeeting.Room;

namespace VRMeeting.NoneVR.UICanvas
{
    public class ToastNotificationController : MenuController
    {
        /// <summary>
        /// The view uses each value as an index into its serialized arrays, so adding or reordering
        /// entries must match those arrays.
        /// </summary>
        public enum ToastNotify
        {
            selfMute,
            HostMicrophoneLock,
            HostTeleportLock,
            HostLockToSeat,
            HostMeetingMinutes,
        }

        /// <summary>
        /// Seconds; each display call restarts its toast's timer at this value, so a second call
        /// after 3 seconds keeps the toast up for 5 more seconds.
        /// </summary>
        private readonly float NOTIFY_DISPLAY_DURATION = 5.0f;

        /// <summary>
        /// Remaining seconds per host toast; zero or below means no countdown is running.
        /// </summary>
        private float hostMicrophoneLockTimer;
        private float hostTeleportLockTimer;
        private float hostLockSeatTimer;
        private float hostMeetingMinutesTimer;

        private ToastNotificationView toastNotificationView;

        protected override void SetMenuView(MenuView view)
        {
            this.toastNotificationView = view as ToastNotificationView;
        }

        protected override void CreateMenuModel()
        {
        }

        private void OnEnable()
        {
            this.toastNotificationView.ChangeLanguage();
            // Marks the self-mute toast as "on" so its on-text is used; this does not make the
            // toast visible.
            this.toastNotificationView.UpdateNotifyText(ToastNotify.selfMute, true);

            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
        }

        private void Update()
        {
            HandleDialogTimer();
        }

        /// <summary>
        /// hide each host notification once its display time has run out
        /// </summary>
        private void HandleDialogTimer()
        {
            // A timer counts down only while positive and hides its toast once, on the frame it
            // reaches zero or below; e.g. from 5.0 with 0.016-second frames the toast hides on the
            // 313th frame.
            if (this.hostMicrophoneLockTimer > 0)
            {
                this.hostMicrophoneLockTimer -= Time.deltaTime;
                if (this.hostMicrophoneLockTimer <= 0)
                {
                    this.SetNotifyVisible(ToastNotify.HostMicrophoneLock, false);
                }
            }

            if (this.hostTeleportLockTimer > 0)
            {
                this.hostTeleportLockTimer -= Time.deltaTime;
                if (this.hostTeleportLockTimer <= 0)
                {
                    this.SetNotifyVisible(ToastNotify.HostTeleportLock, false);
                }
            }

            if (this.hostLockSeatTimer > 0)
            {
                this.hostLockSeatTimer -= Time.deltaTime;
                if (this.hostLockSeatTimer <= 0)
                {
                    this.SetNotifyVisible(ToastNotify.HostLockToSeat, false);
                }
            }

            if (this.hostMeetingMinutesTimer > 0)
            {
                this.hostMeetingMinutesTimer -= Time.deltaTime;
                if (this.hostMeetingMinutesTimer <= 0)
                {
                    this.SetNotifyVisible(ToastNotify.HostMeetingMinutes, false);
                }
            }
        }

        public void DisplaySelfMuteNotification()
        {
            // The host microphone toast takes precedence, so self-mute is dropped rather than
            // queued while it shows.
            if (this.toastNotificationView.IsNotifyVisible(ToastNotify.HostMicrophoneLock))
            {
                //has the host lock microphone notify, don't show it
                return;
            }

            this.SetNotifyVisible(ToastNotify.selfMute, true);
        }

        public void HideSelfMuteNotification()
        {
            this.SetNotifyVisible(ToastNotify.selfMute, false);
        }

        public void DisplayHostMicrophoneLockNotification()
        {
            //cancel self mute notification
            if (this.toastNotificationView.IsNotifyVisible(ToastNotify.selfMute))
            {
                this.HideSelfMuteNotification();
            }
            // Timer and on-text are set before the toast is shown, so Update starts counting from
            // a full duration.
            this.hostMicrophoneLockTimer = this.NOTIFY_DISPLAY_DURATION;
            this.toastNotificationView.UpdateNotifyText(ToastNotify.HostMicrophoneLock, true);
            // Switches the self-mute wording to its by-host key, so a later self-mute toast reads
            // as muted by the host; the unlock path switches it back.
            this.toastNotificationView.UpdateSelfMuteText(true);
            this.SetNotifyVisible(ToastNotify.HostMicrophoneLock, true);
        }

        public void DisplayHostMicrophoneUnlockNotification()
        {
            // Unlock uses the same toast and timer as lock, differing only in the off-text and the
            // normal self-mute wording, and it does not touch a visible self-mute toast.
            this.hostMicrophoneLockTimer = this.NOTIFY_DISPLAY_DURATION;
            this.toastNotificationView.UpdateNotifyText(ToastNotify.HostMicrophoneLock, false);
            this.toastNotificationView.UpdateSelfMuteText(false);
            this.SetNotifyVisible(ToastNotify.HostMicrophoneLock, true);
        }

        public void DisplayHostTeleportLockNotification()
        {
            // Teleport, seat and meeting-minutes toasts follow one pattern: restart the timer,
            // pick the on- or off-text, then show.
            this.hostTeleportLockTimer = this.NOTIFY_DISPLAY_DURATION;
            this.toastNotificationView.UpdateNotifyText(ToastNotify.HostTeleportLock, true);
            this.SetNotifyVisible(ToastNotify.HostTeleportLock, true);
        }

        public void DisplayHostTeleportUnlockNotification()
        {
            this.hostTeleportLockTimer = this.NOTIFY_DISPLAY_DURATION;
            this.toastNotificationView.UpdateNotifyText(ToastNotify.HostTeleportLock, false);
            this.SetNotifyVisible(ToastNotify.HostTeleportLock, true);
        }

        public void DisplayHostLockToSeatNotification()
        {
            this.hostLockSeatTimer = this.NOTIFY_DISPLAY_DURATION;
            this.toastNotificationView.UpdateNotifyText(ToastNotify.HostLockToSeat, true);
            this.SetNotifyVisible(ToastNotify.HostLockToSeat, true);
        }

        public void DisplayHostUnlockSeatNotification()
        {
            this.hostLockSeatTimer = this.NOTIFY_DISPLAY_DURATION;
            this.toastNotificationView.UpdateNotifyText(ToastNotify.HostLockToSeat, false);
            this.SetNotifyVisible(ToastNotify.HostLockToSeat, true);
        }

        public void DisplayHostStartMeetingMinutesNotification()
        {
            this.hostMeetingMinutesTimer = this.NOTIFY_DISPLAY_DURATION;
            this.toastNotificationView.UpdateNotifyText(ToastNotify.HostMeetingMinutes, true);
            this.SetNotifyVisible(ToastNotify.HostMeetingMinutes, true);
        }

        public void DisplayHostStopMeetingMinutesNotification()
        {
            this.hostMeetingMinutesTimer = this.NOTIFY_DISPLAY_DURATION;
            this.toastNotificationView.UpdateNotifyText(ToastNotify.HostMeetingMinutes, false);
            this.SetNotifyVisible(ToastNotify.HostMeetingMinutes, true);
        }

        /// <summary>
        /// Hides all five toasts but leaves the timers running; a timer that later expires hides an
        /// already hidden toast, which changes nothing.
        /// </summary>
        public void HideAllNotify()
        {
            this.SetNotifyVisible(ToastNotify.selfMute, false);
            this.SetNotifyVisible(ToastNotify.HostMicrophoneLock, false);
            this.SetNotifyVisible(ToastNotify.HostTeleportLock, false);
            this.SetNotifyVisible(ToastNotify.HostLockToSeat, false);
            this.SetNotifyVisible(ToastNotify.HostMeetingMinutes, false);
        }

        private void SetNotifyVisible(ToastNotify notify, bool isVisible)
        {
            this.toastNotificationView.SetNotifyVisible(notify, isVisible);
        }

        private void OnPDSSettingsChangedEvent(PDSSettingsChangedEvent theEvent)
        {
            // Only the language setting is handled; other setting changes are ignored.
            if (theEvent.settingItemId == SettingsItemId.Language && this.toastNotificationView != null)
            {
                Debug.Log("[ToastNotificationController::OnPDSSettingsChangedEvent] Language change:" + (string)theEvent.newSettingValue);
                this.toastNotificationView.ChangeLanguage();
            }
        }
    }
}
