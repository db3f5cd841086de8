/*
 * Keeps the local user's state and the other players' states in step through the shared users
 * data. Local handlers run on event-bus events. Each first records any value the event carries on
 * the local user, then calls SyncLocalPlayerInfo so the room is sent the player information.
 * Remote handlers take a player id and a value, write the value onto that online user, and most
 * then raise an event, so listeners react after the data is already stored. Accepted ids and the
 * room owner id are kept in fields of the manager rather than only in the users data.
 */
using CommonComponent;
using VRMeeting.Events;
using VRMeeting.Events.AvatarEvents;
using VRMeeting.Events.BRB;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.VoiceChat;
using VRMeeting.Users;
using UnityDebug = UnityEngine.Debug;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Player state of the VRMeeting multiplayer manager: changes of the local user are written to the user data and
    /// sent to the room as player information; changes of the other players are written to their user data and
    /// announced by events.
    /// </summary>
    public partial class VRMeetingMultiplayerManager
    {
        #region Local player

        /// <summary>
        /// Only the local avatar's creation requests a sync; creations of remote avatars pass
        /// through this handler without effect.
        /// </summary>
        private void OnAvatarCreateEvent(CreateAvatarEvent theEvent)
        {
            if (theEvent.isLocal)
            {
                SyncLocalPlayerInfo();
            }
        }

        /// <summary>
        /// The value is stored on the local user before the sync is requested. The eye-tracking,
        /// lip-sync, BRB and recording handlers below keep the same store-then-sync order.
        /// </summary>
        private void OnAvatarPoseStateChangeEvent(AvatarPoseStateChangeEvent theEvent)
        {
            VRMeetingDataManager.instance.UsersData.SetMyAvatarPoseState(theEvent.avatarPoseState);
            SyncLocalPlayerInfo();
        }

        private void OnAvatarEyeTrackingTypeChangeEvent(AvatarEyeTrackingTypeChangeEvent theEvent)
        {
            VRMeetingDataManager.instance.UsersData.SetMyEyeTrackingType(theEvent.eyeTrackingType);
            SyncLocalPlayerInfo();
        }

        private void OnAvatarLipSyncTypeChangeEvent(AvatarLipSyncTypeChangeEvent theEvent)
        {
            VRMeetingDataManager.instance.UsersData.SetMyLipSyncType(theEvent.lipSyncType);
            SyncLocalPlayerInfo();
        }

        /// <summary>
        /// Requests that carry no value only resend. The mute handler below does the same, so no
        /// mute state is written to the users data here.
        /// </summary>
        private void OnSyncLocalAvatarInfoToNetworkEvent(SyncLocalAvatarInfoToNetworkEvent theEvent)
        {
            SyncLocalPlayerInfo();
        }

        private void OnLocalPlayerMuteStateChangeEvent(VoiceChatLocalPlayerMuteStateChangedEvent theEvent)
        {
            SyncLocalPlayerInfo();
        }

        private void OnLocalBRBModeChanged(OnLocalBRBModeChangedEvent theEvent)
        {
            VRMeetingDataManager.instance.UsersData.SetMyIsBRBMode(theEvent.isBRBMode);
            SyncLocalPlayerInfo();
        }

        /// <summary>
        /// The start and stop events carry no value; the recording flag is set to true or false by
        /// which button event arrived.
        /// </summary>
        private void OnStartRecording(StartRecordingButtonClickEvent theEvent)
        {
            VRMeetingDataManager.instance.UsersData.SetMyIsRecording(true);
            SyncLocalPlayerInfo();
        }

        private void OnStopRecording(StopRecordingButtonClickEvent theEvent)
        {
            VRMeetingDataManager.instance.UsersData.SetMyIsRecording(false);
            SyncLocalPlayerInfo();
        }

        #endregion

        #region Other players

        /// <summary>
        /// A mute change of another player is only logged and forwarded as an event; nothing is
        /// written to the users data.
        /// </summary>
        private void OnOtherPlayerMuteStateChanged(string playerId, bool isMute)
        {
            UnityDebug.Log("[VRMeetingMultiplayerManager][OnOtherPlayerMuteStateChanged] " + playerId + ": " + isMute);
            EventBus.TriggerEvent(new VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent(playerId, isMute));
        }

        /// <summary>
        /// acceptedUserIds stays free of duplicates. A true report adds the id once, a repeated
        /// true is ignored, and a false report removes the id. No event is raised.
        /// </summary>
        private void OnOtherPlayerIsAcceptStateChanged(string playerId, bool isAccepted)
        {
            if (isAccepted && !acceptedUserIds.Contains(playerId))
            {
                acceptedUserIds.Add(playerId);
            }
            else if (!isAccepted)
            {
                acceptedUserIds.Remove(playerId);
            }
        }

        /// <summary>
        /// The flag is written only if the player is found among the online users, but roomOwnerId
        /// is set on a true report even when that lookup returns null. A false report leaves
        /// roomOwnerId unchanged, so it is replaced only when some player reports true.
        /// </summary>
        private void OnOtherPlayerIsRoomOwnerStateChanged(string playerId, bool isRoomOwner)
        {
            User user = VRMeetingDataManager.instance.UsersData.GetOnlineUser(playerId);
            if (user != null)
            {
                user.IsRoomOwner = isRoomOwner;
            }
            if (isRoomOwner)
            {
                roomOwnerId = playerId;
            }
        }

        private void OnOtherPlayerAvatarPoseStateChanged(string playerId, LanneVo.AvatarPoseState avatarPoseState)
        {
            VRMeetingDataManager.instance.UsersData.SetOnlineUserAvatarPoseState(playerId, avatarPoseState);
            EventBus.TriggerEvent(new VRMeetingMultiplayerAvatarPoseStateChangeEvent(playerId, avatarPoseState));
        }

        /// <summary>
        /// The height is stored first and the two-argument overload then stores the pose and raises
        /// the event, so listeners find the new height already on the user. When the user is not
        /// online, the height is skipped but the delegated call is still made.
        /// </summary>
        private void OnOtherPlayerAvatarPoseStateChanged(string playerId, LanneVo.AvatarPoseState avatarPoseState, float standPoseHmdHeight)
        {
            User user = VRMeetingDataManager.instance.UsersData.GetOnlineUser(playerId);
            if (user != null)
            {
                user.StandPoseHmdHeight = standPoseHmdHeight;
            }
            OnOtherPlayerAvatarPoseStateChanged(playerId, avatarPoseState);
        }

        private void OnOtherPlayerAvatarEyeTrackingTypeChanged(string playerId, LanneVo.EyeTrackingType eyeTrackingType)
        {
            VRMeetingDataManager.instance.UsersData.SetOnlineUserEyeTrackingType(playerId, eyeTrackingType);
            EventBus.TriggerEvent(new VRMeetingMultiplayerAvatarEyeTrackingTypeChangeEvent(playerId, eyeTrackingType));
        }

        private void OnOtherPlayerAvatarLipSyncTypeChanged(string playerId, LanneVo.LipSyncType lipSyncType)
        {
            VRMeetingDataManager.instance.UsersData.SetOnlineUserLipSyncType(playerId, lipSyncType);
            EventBus.TriggerEvent(new VRMeetingMultiplayerAvatarLipSyncTypeChangeEvent(playerId, lipSyncType));
        }

        /// <summary>
        /// Recording changes, like 360-video changes below, are only stored; unlike the other
        /// remote handlers they raise no event.
        /// </summary>
        private void OnOtherPlayerIsRecordingChanged(string playerId, bool isRecording)
        {
            VRMeetingDataManager.instance.UsersData.SetOnlineUserIsRecording(playerId, isRecording);
        }

        private void OnOtherPlayerIsHostChanged(string playerId, bool isHost)
        {
            VRMeetingDataManager.instance.UsersData.SetOnlineUserIsHost(playerId, isHost);
            EventBus.TriggerEvent(new VRMeetingMultiplayerUserIsHostChangeEvent(playerId, isHost));
        }

        private void OnOtherPlayerIsBRBModeChanged(string playerId, bool isBRBMode)
        {
            VRMeetingDataManager.instance.UsersData.SetOnlineUserIsBRBMode(playerId, isBRBMode);
            EventBus.TriggerEvent(new OnOtherPlayerBRBModeChangedEvent(playerId, isBRBMode));
        }

        private void OnOtherPlayerAllowPermissionRequestChanged(string playerId, bool allow)
        {
            VRMeetingDataManager.instance.UsersData.SetOnlineUserAllowPermissionRequest(playerId, allow);
            EventBus.TriggerEvent(new VRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent(playerId, allow));
        }

        private void OnOtherPlayerIsPlaying360VideoChanged(string playerId, bool isPlaying360Video)
        {
            VRMeetingDataManager.instance.UsersData.SetOnlineUserIsPlaying360Video(playerId, isPlaying360Video);
        }

        #endregion
    }
}
