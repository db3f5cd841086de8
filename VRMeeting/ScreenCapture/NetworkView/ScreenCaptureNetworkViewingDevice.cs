/*
 * Keeps screen capture objects in step across players. Local spawn, destroy and hand-change events
 * update a single ScreenCaptureStatus and broadcast it through the multiplayer manager. The status
 * is also resent to everyone when this player joins a room, and to a newcomer when another player
 * joins. Incoming trigger messages create, update or destroy one view controller per sender, keyed
 * by sender id. Enable messages show or hide that view, and a player leaving removes theirs. Unity
 * runs Awake before OnEnable, so the prefab and status exist before any handler fires.
 */
using System.Collections.Generic;
using UnityEngine;
using VRMeeting.Events;
using VRMeeting.Events.Multiplayer;
using VRMeeting.ScreenCapture.NetworkView;
using VRMeeting.ScreenCapture;
using CommonComponent;
using VRMeeting.Events.ScreenCapture;
using VRMeeting.Multiplayer;

namespace VRMeeting.ScreenCapture.NetworkView
{
    public class ScreenCaptureNetworkViewingDevice : MonoBehaviour
    {
        #region private Fields
        /// <summary>
        /// Holds one view per remote sender id. An entry exists from that sender's first spawned
        /// status until a destroy status arrives or the sender leaves.
        /// </summary>
        private Dictionary<string, ScreenCaptureNetworkViewController> networkObjectDictionary = new Dictionary<string, ScreenCaptureNetworkViewController>();

        private GameObject networkPrefab;

        /// <summary>
        /// This player's own capture state, which is the payload of every outgoing message.
        /// </summary>
        private ScreenCaptureStatus localStatus;

        #endregion

        #region private Methods

        private void OnEnable()
        {
            EventBus.StartListeningEvent<ScreenCaptureObjectSpawnEvent>(new Callback<ScreenCaptureObjectSpawnEvent>(OnScreenCaptureObjectSpawn));
            EventBus.StartListeningEvent<ScreenCaptureObjectDestroyEvent>(new Callback<ScreenCaptureObjectDestroyEvent>(OnScreenCaptureObjectDestroy));
            EventBus.StartListeningEvent<ScreenCaptureHandAssignedEvent>(new Callback<ScreenCaptureHandAssignedEvent>(OnScreenCaptureHandAssigned));

            EventBus.StartListeningEvent<VRMeetingMultiplayerTriggerScreenCaptureEvent>(new Callback<VRMeetingMultiplayerTriggerScreenCaptureEvent>(OnTriggerNetworkScreenCaptureEvent));
            EventBus.StartListeningEvent<VRMeetingMultiplayerEnableScreenCaptureEvent>(new Callback<VRMeetingMultiplayerEnableScreenCaptureEvent>(OnEnableScreenCaptureEvent));

            EventBus.StartListeningEvent<PlayerJoinedRoomEvent>(new Callback<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom));
            EventBus.StartListeningEvent<OtherPlayerLeftRoomEvent>(new Callback<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeaveRoom)); 
            EventBus.StartListeningEvent<OtherPlayerJoinedRoomEvent>(new Callback<OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoom)); 
        }

        /// <summary>
        /// Unsubscribes the same nine events as OnEnable, so a disabled device neither sends status
        /// nor builds views.
        /// </summary>
        private void OnDisable()
        {
            EventBus.StopListeningEvent<ScreenCaptureObjectSpawnEvent>(new Callback<ScreenCaptureObjectSpawnEvent>(OnScreenCaptureObjectSpawn));
            EventBus.StopListeningEvent<ScreenCaptureObjectDestroyEvent>(new Callback<ScreenCaptureObjectDestroyEvent>(OnScreenCaptureObjectDestroy));
            EventBus.StopListeningEvent<ScreenCaptureHandAssignedEvent>(new Callback<ScreenCaptureHandAssignedEvent>(OnScreenCaptureHandAssigned));

            EventBus.StopListeningEvent<VRMeetingMultiplayerTriggerScreenCaptureEvent>(new Callback<VRMeetingMultiplayerTriggerScreenCaptureEvent>(OnTriggerNetworkScreenCaptureEvent));
            EventBus.StopListeningEvent<VRMeetingMultiplayerEnableScreenCaptureEvent>(new Callback<VRMeetingMultiplayerEnableScreenCaptureEvent>(OnEnableScreenCaptureEvent));

            EventBus.StopListeningEvent<PlayerJoinedRoomEvent>(new Callback<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom));
            EventBus.StopListeningEvent<OtherPlayerLeftRoomEvent>(new Callback<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeaveRoom)); 
            EventBus.StopListeningEvent<OtherPlayerJoinedRoomEvent>(new Callback<OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoom)); 
        }

        private void Awake()
        {
            networkPrefab = VRMeetingPrefabManager.instance.ToolPrefabsCategory.screenCaptureNetworkPrefab;
            localStatus = new ScreenCaptureStatus();
        }

        /// <summary>
        /// The initial pose is stored so that players who join later can place the mesh at the same
        /// local offset.
        /// </summary>
        private void OnScreenCaptureObjectSpawn(ScreenCaptureObjectSpawnEvent spawnEvent)
        {
            localStatus.IsSpawned = true;
            localStatus.AssgignedHand = spawnEvent.hand;
            localStatus.InitPosition = spawnEvent.transformInitPosition;
            localStatus.InitRotation = spawnEvent.transformInitRotation;

            if (VRMeetingMultiplayerManager.instance != null)
            {
                // The second argument is null for broadcasts; OnOtherPlayerJoinedRoom passes the
                // newcomer's id instead.
                VRMeetingMultiplayerManager.instance.SendTriggerScreenCaptureMessage(localStatus, null);
            }
        }

        private void OnScreenCaptureObjectDestroy(ScreenCaptureObjectDestroyEvent destroyEvent)
        {
            // Only the flag changes. The old hand and pose stay in the status, but receivers check
            // only IsSpawned before destroying.
            localStatus.IsSpawned = false;

            if (VRMeetingMultiplayerManager.instance != null)
            {
                VRMeetingMultiplayerManager.instance.SendTriggerScreenCaptureMessage(localStatus, null);
            }
        }

        private void OnScreenCaptureHandAssigned(ScreenCaptureHandAssignedEvent handAssignedEvent)
        {
            // Hand changes that arrive before a spawn are dropped, because the spawn event carries
            // its own hand.
            if (!localStatus.IsSpawned)
            {
                Debug.Log("[ScreenCaptureNetworkViewingDevice::OnScreenCaptureHandAssigned] local object is not spawned, abort syncing...");
                return;
            }

            // Skips the message when the hand is unchanged, so repeated assignment events cause no
            // traffic.
            if (handAssignedEvent.hand == localStatus.AssgignedHand)
            {
                Debug.Log("[ScreenCaptureNetworkViewingDevice::OnScreenCaptureHandAssigned] no need to update hand");
                return;
            }

            localStatus.AssgignedHand = handAssignedEvent.hand;

            if (VRMeetingMultiplayerManager.instance != null)
            {
                VRMeetingMultiplayerManager.instance.SendTriggerScreenCaptureMessage(localStatus, null);
            }
        }

        /// <summary>
        /// Rebroadcasts a live object on joining a room, so players already there can see it.
        /// </summary>
        private void OnPlayerJoinedRoom(PlayerJoinedRoomEvent selfJoinedRoomEvent)
        {
            if (localStatus.IsSpawned)
            {
                if (VRMeetingMultiplayerManager.instance != null)
                {
                    VRMeetingMultiplayerManager.instance.SendTriggerScreenCaptureMessage(localStatus, null);
                }
            }
        }

        private void OnOtherPlayerLeaveRoom(OtherPlayerLeftRoomEvent leftRoomEvent)
        {
            // Looks up by Profile.Id, while views are keyed by senderPlayerId. The two must be the
            // same string, or the view stays behind.
            DestroyNetworkObject(leftRoomEvent.user.Profile.Id);
        }

        private void OnOtherPlayerJoinedRoom(OtherPlayerJoinedRoomEvent joinedRoomEvent)
        {
            if (localStatus.IsSpawned)
            {
                if (VRMeetingMultiplayerManager.instance != null)
                {
                    // Resends only when an object exists, and addresses it by the newcomer's
                    // userId.
                    VRMeetingMultiplayerManager.instance.SendTriggerScreenCaptureMessage(localStatus, joinedRoomEvent.userId);
                }
            }
        }

        private void OnTriggerNetworkScreenCaptureEvent(VRMeetingMultiplayerTriggerScreenCaptureEvent networkEvent)
        {
            // A status with IsSpawned false is the destroy signal.
            if (networkEvent.status.IsSpawned)
            {
                SpawnAndUpdateNetworkObject(networkEvent.senderPlayerId, networkEvent.status);
                return;
            }
            DestroyNetworkObject(networkEvent.senderPlayerId);
        }

        private void SpawnAndUpdateNetworkObject(string userID, ScreenCaptureStatus status)
        {
            ScreenCaptureNetworkViewController target;
            // Position and rotation are applied only when a sender's view is first created. Later
            // messages change only the hand, so a new initial pose takes effect only after a
            // destroy and respawn.
            if (!networkObjectDictionary.ContainsKey(userID))
            {
                target = Instantiate(networkPrefab).GetComponent<ScreenCaptureNetworkViewController>();
                target.TargetUserID = userID;
                target.MeshLocalPosition = status.InitPosition;
                target.MeshLocalRotation = status.InitRotation;
                networkObjectDictionary.Add(userID, target);
                Debug.LogFormat("[ScreenCaptureNetworkViewingDevice::SpawnAndUpdateNetworkObject] spawn for the first time, usedID: {0}", userID);
            }
            else
            {
                networkObjectDictionary.TryGetValue(userID, out target);
            }
            // The hand is applied to both new and existing views, so a resent status with another
            // hand moves the object to that controller on its next Update.
            if (target != null)
            {
                target.TargetHand = status.AssgignedHand;
                Debug.LogFormat("[ScreenCaptureNetworkViewingDevice::SpawnAndUpdateNetworkObject] update for userID: {0}, Hand: {1}", userID, status.AssgignedHand);
                return;
            }
        }

        private void DestroyNetworkObject(string userID)
        {
            if (!networkObjectDictionary.ContainsKey(userID))
            {
                return;
            }
            // Destroys the GameObject and removes the entry, so a later spawned status from the
            // same user creates a fresh view.
            Destroy(networkObjectDictionary[userID].gameObject);
            networkObjectDictionary.Remove(userID);
            Debug.LogFormat("[ScreenCaptureNetworkViewingDevice::DestroyNetworkObject] destroy network screen cap of user: {0}", userID);
        }

        private void OnEnableScreenCaptureEvent(VRMeetingMultiplayerEnableScreenCaptureEvent inEvent)
        {
            // Enable messages never create a view. A hidden view stays in the dictionary, and
            // SpawnAndUpdateNetworkObject does not reactivate it.
            if (!networkObjectDictionary.ContainsKey(inEvent.senderPlayerId))
            {
                return;
            }
            ScreenCaptureNetworkViewController target;
            networkObjectDictionary.TryGetValue(inEvent.senderPlayerId, out target);
            if (target == null)
            {
                return;
            }
            target.gameObject.SetActive(inEvent.isEnable);
        }

        #endregion
    }
}
