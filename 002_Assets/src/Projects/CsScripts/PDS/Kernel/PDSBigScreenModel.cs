using UnityEngine;

namespace VRMeeting.PDSBigScreen
{
    // Who presents on a big screen: the presenter's id and name (looked up among the online users), and whether the
    // room creator holds the screen.
    public class PDSBigScreenModel
    {
        private string presenterId;
        private string presenterName;

        public string PresenterId
        {
            get { return presenterId; }
            set
            {
                presenterId = value;
                UpdatePresenterNameById();
            }
        }

        public string PresenterName
        {
            get { return presenterName; }
        }

        public bool IsOccupiedByRoomCreator { get; set; }

        public bool IsPresenterMe()
        {
            return !string.IsNullOrEmpty(presenterId) && presenterId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
        }

        private void UpdatePresenterNameById()
        {
            if (string.IsNullOrEmpty(presenterId))
            {
                presenterName = string.Empty;
                return;
            }

            if (IsPresenterMe())
            {
                presenterName = VRMeetingDataManager.instance.UsersData.Me.Profile.Name;
                return;
            }

            Users.User user = VRMeetingDataManager.instance.UsersData.GetOnlineUser(presenterId);
            if (user != null)
            {
                presenterName = user.Profile.Name;
                return;
            }

            Debug.LogWarning("[PDSBigScreenModel::UpdatePresenterNameById] PresenterId: " + presenterId + " is no longer online.");
            presenterName = "Unknown User";
        }
    }
}
