/*
 * Tracks which user is presenting on a big screen and caches that user's display name. Setting the
 * presenter id immediately recomputes the name from the meeting user data. An empty id gives an
 * empty name, the local user's id gives the local profile name, an online user's id gives that
 * user's name, and anything else gives a placeholder.
 */
using UnityEngine;
using TMPro;
using CommonComponent;

namespace VRMeeting.NORVATECBigScreen
{
    public class NORVATECBigScreenModel
    {
        private string presenterId;
        private string presenterName;
        private bool isOccupiedByRoomCreator;
        public string PresenterId
        {
            get { return presenterId; }
            set
            {
                presenterId = value;
                // The name is worked out only here, so it reflects the users as they were at the
                // moment the id was set.
                UpdatePresenterNameById();
            }
        }
        public string PresenterName
        {
            get { return presenterName; }
        }
        public bool IsOccupiedByRoomCreator
        {
            get { return isOccupiedByRoomCreator; }
            set { isOccupiedByRoomCreator = value; }
        }
        // Check if this Big Screen is being occupied by current client.
        public bool IsPresenterMe()
        {
            return presenterId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
        }
        private void UpdatePresenterNameById()
        {
            if (string.IsNullOrEmpty(presenterId))
            {
                presenterName = string.Empty;
                return;
            }

            // The local user is matched against the local profile before the online-user lookup is
            // tried.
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
            Debug.LogWarning("[NORVATECBigScreenModel::UpdatePresenterNameById] PresenterId: " + presenterId + " is no longer online.");
            // Reached when the id is non-empty, is not the local user, and no online user was
            // returned for it.
            presenterName = "Unknown User";
        }
    }
}
