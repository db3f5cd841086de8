/*
 * The Set methods store one meeting's data and update its texts and icons. When the join button is
 * pressed, and only if the meeting has not expired and the button is enabled, the press reports
 * the agenda as the way in, then sends RecurrentMeetingClickedConfirmEvent with the meeting id,
 * the code chosen by isHost, and the token. Listeners are hooked in Awake and unhooked in
 * OnDestroy. While the list scrolls, DisableCollider and CheckColliderBoundary limit presses to
 * buttons fully in view.
 */
using System;
using CommonComponent;
using TMPro;
using UnityEngine;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.UI;
using VRMeeting.Menu.InteractionMenu;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// One meeting of the lobby's meeting list: its title, time and recurrence, the download mask of its custom scene,
    /// and the button that joins it (with the host code when the user made the meeting, else the participant code).
    /// </summary>
    public class MeetingsController : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI descriptionText;
        [SerializeField] private TextMeshProUGUI intervalTimeText;
        [SerializeField] private GameObject recurrentIcon;
        [SerializeField] private GameObject downloadMask;
        [SerializeField] private InteractButton joinButton;
        [SerializeField] private BoxCollider buttonCollider;

        private string meetingId;
        private string token;
        private string hostCode;
        private string partCode;
        private bool isHost;
        private string customScene;
        private DateTime startTime;
        private DateTime endTime;

        public bool IsExpire { get; set; }

        public bool IsRecurrent { get; private set; }

        private void Awake()
        {
            joinButton.OnPressedEvent.AddListener(OnJoinButtonPressed);
        }

        private void OnDestroy()
        {
            joinButton.OnPressedEvent.RemoveListener(OnJoinButtonPressed);
        }

        private void OnJoinButtonPressed()
        {
            // IsExpire is set from outside and nothing here clears it, so an expired meeting stays
            // unjoinable.
            if (IsExpire || !joinButton.IsEnable)
            {
                return;
            }
            Debug.Log("[MeetingsController] Join meeting " + meetingId);
            // The room info comes from the agenda (the meeting list): the telemetry reports the room entry with it.
            EventBus.TriggerEvent(new TelemetryInputRoomInfoMethodEvent(TelemetryInputRoomInfoMethodEvent.InputRoomInfoMethod.Agenda));
            // Example: with isHost true the host code goes out, otherwise the participant code;
            // whichever is chosen is sent unchanged, even if null.
            EventBus.TriggerEvent(new RecurrentMeetingClickedConfirmEvent(meetingId, isHost ? hostCode : partCode, token));
        }

        public void SetDescription(string description)
        {
            descriptionText.text = description;
        }

        public void SetIntervalTime(DateTime startTime, DateTime endTime)
        {
            this.startTime = startTime;
            this.endTime = endTime;
            intervalTimeText.text = GetIntervalTimeDisplayString();
        }

        public string GetIntervalTimeDisplayString()
        {
            // Example: a meeting from 9:00 to 17:30 shows 09:00 - 17:30, since HH is the 24-hour
            // clock. Dates are dropped, so an overnight meeting shows as 23:00 - 01:00.
            return startTime.ToString("HH:mm") + " - " + endTime.ToString("HH:mm");
        }

        public DateTime GetStartTime()
        {
            return startTime;
        }

        public DateTime GetEndTime()
        {
            return endTime;
        }

        public void SetMeetingId(string meetingId)
        {
            this.meetingId = meetingId;
        }

        public void SetToken(string token)
        {
            this.token = token;
        }

        public void SetRecurrent(bool isRecurrent)
        {
            IsRecurrent = isRecurrent;
            recurrentIcon.SetActive(isRecurrent);
        }

        public void SetMeetingPassword(string hostCode, string partCode, bool isHost)
        {
            this.hostCode = hostCode;
            this.partCode = partCode;
            this.isHost = isHost;
        }

        public void SetCustomScene(string customScene)
        {
            this.customScene = customScene;
        }

        public string GetCustomScene()
        {
            return customScene;
        }

        public void StartDownload()
        {
            downloadMask.SetActive(true);
        }

        public void DisableDownloadMask()
        {
            downloadMask.SetActive(false);
        }

        public void SetButtonEnabled(bool isEnabled)
        {
            // The enabled state is checked again on press, so a disabled button ignores presses
            // even while its collider is on.
            joinButton.SetBtnEnable(isEnabled);
        }

        /// <summary>An in-progress meeting keeps its button shown pressed.</summary>
        public void SetButtonForcePressed(bool isPressed)
        {
            joinButton.ForceBtnStateToPressed(isPressed);
        }

        /// <summary>While the list is dragged the meetings take no press.</summary>
        public void DisableCollider()
        {
            // Stays off until CheckColliderBoundary runs, which turns the collider back on only
            // when the button is in view.
            buttonCollider.enabled = false;
        }

        /// <summary>The button takes presses only while it lies inside the list's visible area.</summary>
        public void CheckColliderBoundary(BoxCollider boundary)
        {
            Bounds visible = boundary.bounds;
            // A disabled collider's bounds are empty: the button's is switched on to be measured.
            buttonCollider.enabled = true;
            Bounds own = buttonCollider.bounds;
            // Both boxes are axis-aligned, so finding the two opposite corners inside proves the
            // whole button is inside; a button half scrolled out fails this and keeps its collider
            // off until the next check.
            buttonCollider.enabled = visible.Contains(own.min) && visible.Contains(own.max);
        }
    }
}
