/*
 * Drives the meeting minutes button of the host panel. The static recordingRoom remembers which
 * room this user is recording, and each press compares it with the current room to choose between
 * broadcasting a start or a stop message. Initialize and UnAssignedCoHost show or hide the button,
 * and SetBtnEnable acts only while it is shown.
 */
using UnityEngine;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.Multiplayer;

namespace VRMeeting.Menu.MeetingMinutes
{
    /// <summary>
    /// The meeting minutes button of the host control panel: shown to the hosts of a meeting room (not a personal
    /// office), greyed while a pop-up dialog is open, taken away when the user stops being a co-host. Pressing it starts
    /// recording the meeting minutes, pressing it again stops it; the others in the room are told either way.
    /// </summary>
    public class MeetingMinutesMenuController : MonoBehaviour
    {
        [SerializeField] private InteractButton meetingMinutesBtn;

        // The meeting room whose minutes this user records: kept beyond this button, as the host control panel is made
        // anew each time it opens.
        private static MeetingRoomData recordingRoom;

        private void Awake()
        {
            // Subscribed once in Awake; the listener stays for the life of the button.
            meetingMinutesBtn.OnPressedEvent.AddListener(OnMeetingMinutesBtnClick);
        }

        public void OnMeetingMinutesBtnClick()
        {
            MeetingRoomData room = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData;
            // Toggle against the current room. If the stored room is the current one it becomes
            // null and a stop is sent; otherwise the current room is stored and a start is sent.
            // Example: recording room A and pressing in room A sends stop; pressing in room B
            // stores B and sends start, with no stop sent for A.
            recordingRoom = recordingRoom == room ? null : room;
            if (recordingRoom != null)
            {
                VRMeetingMultiplayerManager.instance.SendStartRecordingMeetingMinutesMessage();
            }
            else
            {
                VRMeetingMultiplayerManager.instance.SendStopRecordingMeetingMinutesMessage();
            }
        }

        public void Initialize(bool canUse)
        {
            meetingMinutesBtn.gameObject.SetActive(canUse);
        }

        public void SetBtnEnable(bool isEnable)
        {
            // A hidden button is left as it is. The look and the collider change together, so a
            // greyed button also stops taking presses.
            if (meetingMinutesBtn.gameObject.activeSelf)
            {
                meetingMinutesBtn.SetBtnEnable(isEnable);
                meetingMinutesBtn.SetColliderEnable(isEnable);
            }
        }

        public void UnAssignedCoHost()
        {
            meetingMinutesBtn.gameObject.SetActive(false);
        }
    }
}
