using UnityEngine;
using VRMeeting.Menu.InteractionMenu;

namespace VRMeeting.Menu.MeetingMinutes
{
    /// <summary>
    /// The meeting minutes button of the host control panel: shown to the hosts of a meeting room (not a personal
    /// office), greyed while a pop-up dialog is open, taken away when the user stops being a co-host.
    /// </summary>
    public class MeetingMinutesMenuController : MonoBehaviour
    {
        [SerializeField] private InteractButton meetingMinutesBtn;

        public void Initialize(bool canUse)
        {
            meetingMinutesBtn.gameObject.SetActive(canUse);
        }

        public void SetBtnEnable(bool isEnable)
        {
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
