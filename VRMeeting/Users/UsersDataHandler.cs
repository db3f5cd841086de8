/*
 * Keeps the local user apart from the other users, who sit in a dictionary keyed by id, and lets
 * callers add, remove, look up and update them. AddUser sends a new User to the me field when the
 * relationship is Myself and to the dictionary otherwise, and refuses an id the dictionary already
 * holds. The SetMy methods write to me and quietly return false while it is still null. The
 * SetOnlineUser methods find their user through GetOnlineUser, and for an unknown id they log an
 * error and return false. The property getters return new arrays, but the User objects in them are
 * the stored ones.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CommonComponent;
using LanneVo;

namespace VRMeeting.Users
{
    public class UsersDataHandler : MonoBehaviour
    {
        /// <summary>
        /// Set only by AddUser with Myself and replaced by each such call; RemoveUser and
        /// ClearAllOnlineUsers never reset it, so it stays null until the first such call.
        /// </summary>
        protected User me;
        public User Me
        {
            get => me;
        }

        /// <summary>
        /// Copies the dictionary's values into a new array in the dictionary's enumeration order,
        /// so resizing or reordering the array does not touch the stored set; me is never in it.
        /// </summary>
        public User[] AllOnlineUsers
        {
            get
            {
                User[] users = new User[onlineUsers.Count];
                onlineUsers.Values.CopyTo(users, 0);
                return users;
            }
        }

        public User[] AllOnlineFriends
        {
            get
            {
                // Keeps only entries whose relationship is Friend at the moment of the call, e.g.
                // three online users of whom two are friends give an array of two.
                var dictionary = onlineUsers.Where(kv => kv.Value.Relationship == UserRelationship.Friend).ToDictionary(kv => kv.Key, kv => kv.Value);
                User[] friends = new User[dictionary.Count];
                dictionary.Values.CopyTo(friends, 0);
                return friends;
            }
        }
        /// <summary>
        /// AddUser never puts a Myself user here, so lookups by the local user's id fail unless the
        /// same id was also added with another relationship.
        /// </summary>
        protected Dictionary<string, User> onlineUsers = new Dictionary<string, User>();

        /// <summary>
        /// Counts only the dictionary, so the local user is not included.
        /// </summary>
        public int GetOnlineUsersCount()
        {
            return onlineUsers.Count;
        }

        // Add user to Me or OnlineUsers
        public bool AddUser(string id, string name, UserStatus status, UserRelationship relationship,
                            VRHeadSetDevice headSetDevice = VRHeadSetDevice.NotDefined,
                            UserDeviceTrackingMethod controllerTrackingMethod = UserDeviceTrackingMethod.Unknown,
                            AvatarPoseState avatarPoseState = AvatarPoseState.StandIdleState,
                            UserAvatarInfo avatarInfo = null,
                            float standPoseHmdHeight = 0, float sitPoseHmdHeight = 0, float armLength = 0,
                            bool isRecording = false,
                            bool isHost = false,
                            bool isBRBMode = false,
                            ESyncPaidType userPaidType = ESyncPaidType.Unkown,
                            bool allowPermissionRequest = true,
                            bool isPlaying360Video = false,
                            bool isRoomOwner = false)
        {
            // A missing avatar info is replaced by one built from zero, white, two empty strings
            // and the None eye-tracking and lip-sync types, so the User never holds null here and
            // the eye-tracking and lip-sync setters can write into it.
            if (avatarInfo == null)
            {
                avatarInfo = new UserAvatarInfo(0, Color.white, string.Empty, string.Empty, EyeTrackingType.None, LipSyncType.None);
            }
            // The profile is built from id and name; every other argument goes to the User
            // unchanged and in the same order.
            User newUser = new User(new UserProfile(id, name), status, relationship, headSetDevice, controllerTrackingMethod, avatarPoseState, avatarInfo,
                            standPoseHmdHeight, sitPoseHmdHeight, armLength,
                            isRecording,
                            isHost,
                            isBRBMode,
                            userPaidType,
                            allowPermissionRequest,
                            isPlaying360Video,
                            isRoomOwner);

            // The Myself branch does no duplicate check: a second call overwrites me and still
            // returns true, and the dictionary is not touched.
            if (relationship == UserRelationship.Myself)
            {
                me = newUser;
                Debug.Log("[UsersDataHandler] Add user (me): Id(" + id + ") ControllerTracking(" + controllerTrackingMethod.ToString() + ")");
            }
            else if (!onlineUsers.ContainsKey(id))
            {
                // The id is free, so the user is stored under it.
                onlineUsers.Add(id, newUser);
                Debug.Log("[UsersDataHandler] Add user (others): Id(" + id + ") ControllerTracking(" + controllerTrackingMethod.ToString() + ")");
            }
            else
            {
                // The user stored first keeps the id, the new User is dropped, and false tells the
                // caller.
                Debug.LogError("[UsersDataHandler] The user with the id is already registered: Id(" + id + ")");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Works only on the dictionary, so the local user cannot be removed this way; an unknown
        /// id is logged as an error and gives false.
        /// </summary>
        public bool RemoveUser(string id)
        {
            if (onlineUsers.ContainsKey(id))
            {
                onlineUsers.Remove(id);
                return true;
            }
            else
            {
                Debug.LogError("[UsersDataHandler] Try to remove the user whose id is not registered: Id(" + id + ")");
                return false;
            }
        }

        public void ClearAllOnlineUsers()
        {
            // Empties only the dictionary; me stays as it was.
            onlineUsers.Clear();
        }

        // Intragroup user info (me)

        public bool SetMyName(string newName)
        {
            // Unlike the online-user setters, a missing me returns false without logging anything.
            if (me == null)
            {
                return false;
            }

            // Writes into the profile object the User holds, so the new name shows wherever that
            // profile is read.
            me.Profile.Name = newName;
            return true;
        }

        public bool SetOnlineUserName(string userId, string newName)
        {
            // Only users in the dictionary are found, so this cannot rename the local user by its
            // id.
            User user = GetOnlineUser(userId);

            if (user != null)
            {
                user.Profile.Name = newName;
                return true;
            }
            else
            {
                Debug.LogError("[UsersDataHandler] The user with the id is null, set name failed: Id(" + userId + ")");
                return false;
            }
        }

        public bool SetMyStatus(UserStatus newStatus)
        {
            if (me == null)
            {
                return false;
            }

            // Only the live value changes; nothing is logged or saved.
            me.Status = newStatus;
            return true;
        }

        public bool SetOnlineUserStatus(string userId, UserStatus newStatus)
        {
            User user = GetOnlineUser(userId);

            if (user != null)
            {
                user.Status = newStatus;
                return true;
            }
            else
            {
                Debug.LogError("[UsersDataHandler] The user with the id is null, set status failed: Id(" + userId + ")");
                return false;
            }
        }

        public bool SetOnlineUserRelationship(string userId, UserRelationship newRelationship)
        {
            // The user stays under its id: setting Friend makes it appear in AllOnlineFriends, and
            // setting Myself leaves it in the dictionary without changing me.
            User user = GetOnlineUser(userId);

            if (user != null)
            {
                user.Relationship = newRelationship;
                return true;
            }
            else
            {
                Debug.LogError("[UsersDataHandler] The user with the id is null, set relationship failed: Id(" + userId + ")");
                return false;
            }
        }

        // Others
        public User GetOnlineUser(string userId)
        {
            // Returns null for an unknown id; a null id makes the dictionary throw
            // ArgumentNullException instead of returning null.
            if (onlineUsers.ContainsKey(userId))
            {
                User user;
                onlineUsers.TryGetValue(userId, out user);
                return user;
            }
            else
            {
                return null;
            }
        }

        public bool SetMyAvatarPoseState(AvatarPoseState newState)
        {
            if (me == null)
            {
                return false;
            }

            // The new pose state is stored on me without any check against its current one.
            me.UserAvatarPoseState = newState;
            return true;
        }

        public bool SetMyIsRecording(bool inIsRecording)
        {
            if (me == null)
            {
                return false;
            }

            // Like the other SetMy setters, a null me is the only case that gives false.
            me.IsRecording = inIsRecording;
            return true;
        }

        public bool SetMyIsHost(bool inIsHost)
        {
            if (me == null)
            {
                return false;
            }

            me.IsHost = inIsHost;
            return true;
        }

        public bool SetMyIsBRBMode(bool isBRBMode)
        {
            if (me == null)
            {
                return false;
            }

            me.IsBRBMode = isBRBMode;
            return true;
        }

        public bool SetMySitPoseHmdHeight(float sitPoseHmdHeight)
        {
            if (me == null)
            {
                return false;
            }

            me.SitPoseHmdHeight = sitPoseHmdHeight;
            return true;
        }

        public bool SetMyEyeTrackingType(EyeTrackingType eyeTrackingType)
        {
            if (me == null)
            {
                return false;
            }

            // Writes into the avatar info object of me, which AddUser guarantees is not null.
            me.AvatarInfo.EyeTrackingType = eyeTrackingType;
            return true;
        }

        public bool SetMyLipSyncType(LipSyncType lipSyncType)
        {
            if (me == null)
            {
                return false;
            }

            me.AvatarInfo.LipSyncType = lipSyncType;
            return true;
        }

        public bool SetMyAllowPermissionRequest(bool inAllow)
        {
            if (me == null)
            {
                return false;
            }
            me.AllowPermissionRequest = inAllow;
            return true;
        }

        public bool SetMyIsPlaying360Video(bool isPlaying)
        {
            if (me == null)
            {
                return false;
            }
            me.IsPlaying360Video = isPlaying;
            // This is the only SetMy setter that logs the value it set.
            Debug.Log($"[UsersDataHandler::SetMyIsPlaying360Video] me.IsPlaying360Video:{me.IsPlaying360Video}");
            return true;
        }
        public bool SetIsRoomOwner(bool isRoomOwner)
        {
            if (me == null)
            {
                return false;
            }
            // Despite the name, only the local user's flag is written.
            me.IsRoomOwner = isRoomOwner;
            return true;
        }

        public bool SetOnlineUserAvatarPoseState(string userId, AvatarPoseState newState)
        {
            User user = GetOnlineUser(userId);

            if (user != null)
            {
                // The pose state is replaced as given, and true is returned whatever the old state
                // was.
                user.UserAvatarPoseState = newState;
                return true;
            }
            else
            {
                Debug.LogError("[UsersDataHandler] The user with the id is null, set status failed: Id(" + userId + ")");
                return false;
            }
        }

        public bool SetOnlineUserIsRecording(string inUserId, bool inIsRecording)
        {
            User user = GetOnlineUser(inUserId);
            if (user == null)
            {
                Debug.LogError("[UsersDataHandler][SetOnlineUserIsRecording] The user with the id is null, set status failed: Id(" + inUserId + ")");
                return false;
            }
            user.IsRecording = inIsRecording;
            // On success the user id and new value are logged, as in the other online-user flag
            // setters below.
            Debug.Log("[UsersDataHandler][SetOnlineUserIsRecording] Set user : " + inUserId + ", recording :" + inIsRecording);
            return true;
        }

        public bool SetOnlineUserIsHost(string inUserId, bool inIsHost)
        {
            User user = GetOnlineUser(inUserId);
            if (user == null)
            {
                Debug.LogError("[UsersDataHandler][SetOnlineUserIsHost] The user with the id is null, set status failed: Id(" + inUserId + ")");
                return false;
            }
            // The flag is written on the stored User, so callers holding that User see it at once.
            user.IsHost = inIsHost;
            Debug.Log("[UsersDataHandler][SetOnlineUserIsHost] Set user : " + inUserId + ", inIsHost :" + inIsHost);
            return true;
        }

        public bool SetOnlineUserIsBRBMode(string userId, bool isBRBMode)
        {
            User user = GetOnlineUser(userId);
            if (user == null)
            {
                Debug.LogError("[UsersDataHandler][SetOnlineUserIsBRBMode] The user with the id is null, set status failed: Id(" + userId + ")");
                return false;
            }
            user.IsBRBMode = isBRBMode;
            Debug.Log("[UsersDataHandler][SetOnlineUserIsBRBMode] Set user : " + userId + ", isBRBMode :" + isBRBMode);
            return true;
        }

        public bool SetOnlineUserIsPlaying360Video(string userId, bool isPlaying360Video)
        {
            User user = GetOnlineUser(userId);
            if (user == null)
            {
                Debug.LogError("[UsersDataHandler][SetOnlineUserIsPlaying360Video] The user with the id is null, set status failed: Id(" + userId + ")");
                return false;
            }
            // As with the other flags, the value is not compared with the current one before
            // writing.
            user.IsPlaying360Video = isPlaying360Video;
            Debug.Log("[UsersDataHandler][SetOnlineUserIsPlaying360Video] Set user : " + userId + ", IsPlaying360Video :" + isPlaying360Video);
            return true;
        }

        public bool SetOnlineUserSitPoseHmdHeight(string userId, float sitPoseHmdHeight)
        {
            User user = GetOnlineUser(userId);

            if (user != null)
            {
                // The height is stored as given; the value is not range-checked.
                user.SitPoseHmdHeight = sitPoseHmdHeight;
                return true;
            }
            else
            {
                Debug.LogError("[UsersDataHandler] The user with the id is null, set sit pose HMD height failed: Id(" + userId + ")");
                return false;
            }
        }

        public bool SetOnlineUserEyeTrackingType(string userId, EyeTrackingType eyeTrackingType)
        {
            User user = GetOnlineUser(userId);

            if (user != null)
            {
                // Writes into the stored user's avatar info, which AddUser always supplies.
                user.AvatarInfo.EyeTrackingType = eyeTrackingType;
                return true;
            }
            else
            {
                Debug.LogError("[UsersDataHandler] The user with the id is null, set eye tracking type failed: Id(" + userId + ")");
                return false;
            }
        }

        public bool SetOnlineUserLipSyncType(string userId, LipSyncType lipSyncType)
        {
            User user = GetOnlineUser(userId);

            if (user != null)
            {
                // Same lookup and failure handling as the eye-tracking setter above.
                user.AvatarInfo.LipSyncType = lipSyncType;
                return true;
            }
            else
            {
                Debug.LogError("[UsersDataHandler] The user with the id is null, set lip sync type failed: Id(" + userId + ")");
                return false;
            }
        }

        public bool SetOnlineUserAllowPermissionRequest(string inUserId, bool inAllow)
        {
            User user = GetOnlineUser(inUserId);

            if (user == null)
            {
                Debug.LogError("[UsersDataHandler][SetOnlineUserAllowPermissionRequest] The user with the id is null, set status failed: Id(" + inUserId + ")");
                return false;
            }
            // The user's flag is replaced, and the success log below records the id and the new
            // value.
            user.AllowPermissionRequest = inAllow;
            Debug.Log("[UsersDataHandler][SetOnlineUserAllowPermissionRequest] Set user : " + inUserId + ", allow :" + inAllow);

            return true;
        }
    }
}
