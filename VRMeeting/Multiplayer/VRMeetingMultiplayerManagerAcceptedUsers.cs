/*
 * Bridges network-layer callbacks to the application's EventBus and maintains the room's list of
 * accepted user ids. Handlers are registered and removed in matching pairs, so
 * StartListeningVRMeetingEvent and StopListeningVRMeetingEvent have to be called in balance. Every
 * accepted-user change first edits the local acceptedUserIds collection and then publishes the
 * whole collection as an array under the "AcceptedUserIds" room property. The property therefore
 * always holds the full list as of the latest call, never just the change that was made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Pun.Demo.Cockpit;
using Photon.Realtime;
using UnityEngine;
using CommonComponent;
using CommonComponent.Multiplayer;
using VRMeeting.Events.AvatarEvents;
//using VRMeeting.Events.DevicesEvents;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.UI;
using VRMeeting.Events.VoiceChat;
using VRMeeting.Events;
//using VRMeeting.Managers;
//using VRMeeting.PhotonSync;
//using VRMeeting.PhotonSync.Synchronizables;
//using VRMeeting.Utils;
//using VRMeeting.Avatars;
//using VRMeeting.Scenes.AvatarScene.VoiceChat;
//using VRMeeting.Message;
//using VRMeeting.Voic;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using VRMeeting.Events.BRB;
//using VRMeeting.Log.Analytics;
//using VRMeeting.Selvabex.Scripts.Avatars;
//using VRMeeting.Selvabex.Scripts.Message;
//using VRMeeting.Selvabex.Scripts.Scenes.AvatarScene;
//using VRMeeting.Selvabex.Scripts.Scenes.WaitingRoomMapScene;
//using VRMeeting.Selvabex.Scripts.Signal.TypeEnum;
//using VRMeeting.Scenes.AvatarScene;
//using VRMeeting.Selvabex.Scripts.VoiceChatRoom;

namespace VRMeeting.Multiplayer
{
    public partial class VRMeetingMultiplayerManager : MultiplayerManager
    {
        #region Init && Clean Data

        public override void OnResume(bool success)
        {
        }
        
        private void StartListeningVRMeetingEvent()
        {
            // Each subscription here has a twin in StopListeningVRMeetingEvent; a handler added
            // here without a matching removal there stays attached after the manager stops
            // listening.
            EventBus.StartListeningEvent<CreateAvatarEvent>(OnAvatarCreateEvent);
            EventBus.StartListeningEvent<AvatarPoseStateChangeEvent>(OnAvatarPoseStateChangeEvent);
            EventBus.StartListeningEvent<AvatarEyeTrackingTypeChangeEvent>(OnAvatarEyeTrackingTypeChangeEvent);
            EventBus.StartListeningEvent<AvatarLipSyncTypeChangeEvent>(OnAvatarLipSyncTypeChangeEvent);
            EventBus.StartListeningEvent<SyncLocalAvatarInfoToNetworkEvent>(OnSyncLocalAvatarInfoToNetworkEvent);
            EventBus.StartListeningEvent<VoiceChatLocalPlayerMuteStateChangedEvent>(OnLocalPlayerMuteStateChangeEvent);
            
            EventBus.StartListeningEvent<OnLocalBRBModeChangedEvent>(OnLocalBRBModeChanged);
            
            EventBus.StartListeningEvent<StartRecordingButtonClickEvent>(OnStartRecording);
            EventBus.StartListeningEvent<StopRecordingButtonClickEvent>(OnStopRecording);
        }
        
        /// <summary>
        /// Removed event listener func.
        /// </summary>
        private void StopListeningVRMeetingEvent()
        {
            // Removes the same event types and method groups that StartListeningVRMeetingEvent
            // added; the pairs must stay identical for each removal to match its registration.
            EventBus.StopListeningEvent<CreateAvatarEvent>(OnAvatarCreateEvent);
            EventBus.StopListeningEvent<AvatarPoseStateChangeEvent>(OnAvatarPoseStateChangeEvent);
            EventBus.StopListeningEvent<AvatarEyeTrackingTypeChangeEvent>(OnAvatarEyeTrackingTypeChangeEvent);
            EventBus.StopListeningEvent<AvatarLipSyncTypeChangeEvent>(OnAvatarLipSyncTypeChangeEvent);
            EventBus.StopListeningEvent<SyncLocalAvatarInfoToNetworkEvent>(OnSyncLocalAvatarInfoToNetworkEvent);
            EventBus.StopListeningEvent<VoiceChatLocalPlayerMuteStateChangedEvent>(OnLocalPlayerMuteStateChangeEvent);
            
            EventBus.StopListeningEvent<OnLocalBRBModeChangedEvent>(OnLocalBRBModeChanged);
            
            EventBus.StopListeningEvent<StartRecordingButtonClickEvent>(OnStartRecording);
            EventBus.StopListeningEvent<StopRecordingButtonClickEvent>(OnStopRecording);
        }

        #endregion

        #region Manage Room

        public override void OnRoomListUpdate()
        {
            // The event is built with no arguments, so it only signals that an update happened.
            EventBus.TriggerEvent(new RoomListUpdateEvent());
        }

        #endregion

        #region Message Callback

        /// <summary>
        /// Force leave room. Translate MultiplayerMnanger callback event to VRMeeting callback event.
        /// </summary>
        /// <param name="senderId"></param>
        /// <param name="userId"></param>
        /// <param name="reason"></param>
        public override void OnBeForcedLeaveRoom(string senderId, string userId, ForceLeaveRoomReason reason)
        {
            // Logs the sender, target and reason, then re-raises the callback as a
            // PlayerBeForcedLeaveRoomEvent that carries only the reason; the sender and user ids
            // are not passed on to EventBus listeners.
            Debug.Log(
                $"[MultiplayerManager][OnBeForcedLeaveRoom] Sender: {senderId}, userId: {userId}, reason: {reason}");
            // Translate MultiplayerMnanger callback event to VRMeeting callback event
            VRMeeting.Events.Multiplayer.PlayerBeForcedLeaveRoomEvent playerBeForcedLeaveRoomEvent =
                new VRMeeting.Events.Multiplayer.PlayerBeForcedLeaveRoomEvent(reason);
            EventBus.TriggerEvent(playerBeForcedLeaveRoomEvent);
        }

        #endregion

        #region Locaol New Private Functions

        private bool GetUserAcceptedStatus()
        {
            return true;
        }

        private bool IsRoomOwner()
        {
            bool retVal = false;
            // Ownership is reported only when room roles are enabled; with EnableRoomUserRole
            // false this returns false even when CurrentRoomUserRole is Owner.
            if (EnableRoomUserRole)
            {
                if (CurrentRoomUserRole == RoomUserRole.Owner)
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Room owner kick all other users, for auto test.
        /// </summary>
        public void KickAllUsers(bool isOwnerLeave)
        {
            // An isOwnerLeave of true maps to RoomOwnerLeave and false maps to RoomOwnerForce; the
            // local user's profile id is sent as the sender.
            ForceLeaveRoomReason reason = isOwnerLeave ? ForceLeaveRoomReason.RoomOwnerLeave : ForceLeaveRoomReason.RoomOwnerForce;
            SendForceOtherUserLeaveRoomMessage(
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id, "", reason);
        }

        public void CloseRoom()
        {
        }

        /// <summary>
        /// Add accepted users to room. Can add several user at one time.
        /// </summary>
        /// <param name="userId"></param>
        public void AddAcceptedUser(string userId)
        {
            // The Contains check keeps the ids unique, so adding an id that is already accepted
            // leaves the list unchanged, but the property below is still sent.
            if (!acceptedUserIds.Contains(userId))
            {
                acceptedUserIds.Add(userId);
            }

            // The complete list is written under "AcceptedUserIds" as an array, not just the new
            // id. ToArray takes a snapshot, so later edits to acceptedUserIds do not change the
            // value handed to SetRoomProperties.
            Dictionary<string, object> roomPropertyDict = new Dictionary<string, object>();
            roomPropertyDict.Add("AcceptedUserIds", acceptedUserIds.ToArray());
            SetRoomProperties(roomPropertyDict);
        }

        /// <summary>
        /// Remove accepted user from room. Can remove several user at one time.
        /// </summary>
        /// <param name="userId"></param>
        public void RemoveAcceptedUser(string userId)
        {
            if (acceptedUserIds.Contains(userId))
            {
                // Removing an id that is not present leaves the list unchanged, yet the property
                // is still republished with the same contents.
                acceptedUserIds.Remove(userId);
            }

            Dictionary<string, object> roomPropertyDict = new Dictionary<string, object>();
            roomPropertyDict.Add("AcceptedUserIds", acceptedUserIds.ToArray());
            SetRoomProperties(roomPropertyDict);
        }

        /// <summary>
        /// Judge userId is accepted or not. Use for auto test.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool IsUserAccepted(string userId)
        {
            // Answers from the local acceptedUserIds collection without reading the room
            // properties.
            return acceptedUserIds.Contains(userId);
        }

        /// <summary>
        /// Add accepted users to room. Can add several user at one time.
        /// </summary>
        /// <param name="userIds"></param>
        public void AddAcceptedUsers(List<string> userIds)
        {
            // Duplicates within userIds and ids already accepted are skipped. A single property
            // update is sent after the loop, so a batch costs one SetRoomProperties call. A null
            // list throws before anything is sent, while an empty list still republishes the
            // current list.
            foreach (var userId in userIds)
            {
                if (!acceptedUserIds.Contains(userId))
                {
                    acceptedUserIds.Add(userId);
                }
            }

            Dictionary<string, object> roomPropertyDict = new Dictionary<string, object>();
            roomPropertyDict.Add("AcceptedUserIds", acceptedUserIds.ToArray());
            SetRoomProperties(roomPropertyDict);
        }

        /// <summary>
        /// Remove accepted users from room. Can remove several user at one time.
        /// </summary>
        public void RemoveAllAcceptedUsers()
        {
            // Clearing and then publishing writes an empty array, so the room property is reset to
            // no accepted users rather than removed.
            acceptedUserIds.Clear();

            Dictionary<string, object> roomPropertyDict = new Dictionary<string, object>();
            roomPropertyDict.Add("AcceptedUserIds", acceptedUserIds.ToArray());
            SetRoomProperties(roomPropertyDict);
        }

        #endregion
    }
}
