/*
 * Seeds the users data handler with six fixed test users when the component wakes, then logs the
 * online user list and the online friend list to the Unity console. AddUser, AllOnlineUsers and
 * AllOnlineFriends come from UsersDataHandler; this class only fills them and prints them.
 */
using UnityEngine;
using CommonComponent;
using AvatarData = LanneVo.AvatarData;
using AvatarPoseState = LanneVo.AvatarPoseState;

namespace VRMeeting.Users.Debugging
{
    public class DebugUsersDataHandler : UsersDataHandler
    {
        private void Awake()
        {
            // Ids are the strings "1" to "6". Only "3" and "6" are marked Friend, and the statuses
            // mix Available, Busy and Meeting so that each of them shows up in the logs.
            AddUser("1", "Avery", UserStatus.Available, UserRelationship.Unknown, VRHeadSetDevice.NotDefined, UserDeviceTrackingMethod.Unknown, AvatarPoseState.StandPose,
                    null, 0, 0, 0, false, false, false, ESyncPaidType.Unkown, true, false, false);
            AddUser("2", "Blake", UserStatus.Busy, UserRelationship.Unknown, VRHeadSetDevice.NotDefined, UserDeviceTrackingMethod.Unknown, AvatarPoseState.StandPose,
                    null, 0, 0, 0, false, false, false, ESyncPaidType.Unkown, true, false, false);
            AddUser("3", "Casey", UserStatus.Available, UserRelationship.Friend, VRHeadSetDevice.NotDefined, UserDeviceTrackingMethod.Unknown, AvatarPoseState.StandPose,
                    null, 0, 0, 0, false, false, false, ESyncPaidType.Unkown, true, false, false);
            AddUser("4", "Drew", UserStatus.Meeting, UserRelationship.Unknown, VRHeadSetDevice.NotDefined, UserDeviceTrackingMethod.Unknown, AvatarPoseState.StandPose,
                    null, 0, 0, 0, false, false, false, ESyncPaidType.Unkown, true, false, false);
            AddUser("5", "Emery", UserStatus.Available, UserRelationship.Unknown, VRHeadSetDevice.NotDefined, UserDeviceTrackingMethod.Unknown, AvatarPoseState.StandPose,
                    null, 0, 0, 0, false, false, false, ESyncPaidType.Unkown, true, false, false);
            AddUser("6", "Finley", UserStatus.Available, UserRelationship.Friend, VRHeadSetDevice.NotDefined, UserDeviceTrackingMethod.Unknown, AvatarPoseState.StandPose,
                    null, 0, 0, 0, false, false, false, ESyncPaidType.Unkown, true, false, false);

            // Printing runs after all six AddUser calls, so both lists reflect the full seed set.
            PrintAllUsers();
            PrintAllFriends();
        }

        private void PrintAllUsers()
        {
            // Each line shows id, name and status; an empty array logs just the header line.
            User[] users = AllOnlineUsers;

            Debug.Log("All users ------------------------------");

            for (int i = 0; i < users.Length; i++)
            {
                Debug.Log("ID: " + users[i].Profile.Id + "     Name: " + users[i].Profile.Name + "    " + users[i].Status.ToString());
            }
        }

        private void PrintAllFriends()
        {
            // Same line format as PrintAllUsers, but read from AllOnlineFriends.
            User[] friends = AllOnlineFriends;

            Debug.Log("Friends ------------------------------");

            for (int i = 0; i < friends.Length; i++)
            {
                Debug.Log("ID: " + friends[i].Profile.Id + "     Name: " + friends[i].Profile.Name + "    " + friends[i].Status.ToString());
            }
        }
    }
}
