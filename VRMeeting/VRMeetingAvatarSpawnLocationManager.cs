/*
 * Assigns each other player in the room a place on a ring of spawn points and passes that place to
 * the avatar manager. The three room events are handled only between
 * StartListeningPlayerJoinedRoomEvents and StopListeningPlayerJoinedRoomEvents, so the two calls
 * must be paired. The only shared state is userLocations: SpawnAvatar fills it, a leave event
 * removes one entry and Reset empties it. When we join, our own avatar is created and every player
 * already listed is spawned; anyone who joins later goes straight to SpawnAvatar with the appear
 * effect.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.Multiplayer;

namespace VRMeeting
{
    /// <summary>
    /// Where the avatars appear in the meeting room: on our own join our avatar appears where we stand; while the room
    /// connection lasts, every other player in the room gets a spawn location (the lowest free place of a ring round the room's centre, facing it)
    /// and the avatar manager spawns the player's avatar there; a player leaving frees the place.
    /// </summary>
    public class VRMeetingAvatarSpawnLocationManager : MonoBehaviour
    {
        #region Singleton
        private static VRMeetingAvatarSpawnLocationManager spawnLocationManager;

        /// <summary>
        /// Created on first use: an instance already in the scene is used if there is one,
        /// otherwise a new GameObject carries it. Unity's overloaded bool check also treats a
        /// destroyed component as missing, so a destroyed instance gets replaced.
        /// </summary>
        public static VRMeetingAvatarSpawnLocationManager instance
        {
            get
            {
                if (!spawnLocationManager)
                {
                    spawnLocationManager = FindObjectOfType(typeof(VRMeetingAvatarSpawnLocationManager)) as VRMeetingAvatarSpawnLocationManager;

                    if (!spawnLocationManager)
                    {
                        GameObject managerObj = new GameObject("VRMeetingAvatarSpawnLocationManager");
                        // Only the manager created here survives scene loads; one found in the
                        // scene keeps its scene's lifetime.
                        DontDestroyOnLoad(managerObj);
                        spawnLocationManager = managerObj.AddComponent<VRMeetingAvatarSpawnLocationManager>();
                    }
                }

                return spawnLocationManager;
            }
        }
        #endregion Singleton

        /// <summary>
        /// Places are evenly spaced, 360 / 32 = 11.25 degrees apart.
        /// </summary>
        private const int SpawnLocationCount = 32;
        /// <summary>
        /// The ring is centred on (0, 0, 0) of the coordinates handed to the avatar manager, at
        /// height 0.
        /// </summary>
        private const float SpawnRingRadius = 1.5f;

        // Spawn location index of each other player in the room.
        private readonly Dictionary<string, int> userLocations = new Dictionary<string, int>();

        public void StartListeningPlayerJoinedRoomEvents()
        {
            EventBus.StartListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            EventBus.StartListeningEvent<OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoom);
            EventBus.StartListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
        }

        public void StopListeningPlayerJoinedRoomEvents()
        {
            EventBus.StopListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            EventBus.StopListeningEvent<OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoom);
            EventBus.StopListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
        }

        /// <summary>
        /// Only forgets the assigned places and does not touch avatars; after this, the next spawn
        /// starts again from place 0. The Unity editor also calls a MonoBehaviour's Reset when the
        /// component is added or reset in the Inspector.
        /// </summary>
        public void Reset()
        {
            userLocations.Clear();
        }

        private void OnPlayerJoinedRoom(PlayerJoinedRoomEvent eventArg)
        {
            // Our own avatar, where we stand (it follows our camera rig), unless we have one already.
            if (VRMeetingAvatarManager.instance.SelfAvatar == null)
            {
                Transform rig = VRSystem.instance.CameraRigRoot.transform;
                VRMeetingAvatarManager.instance.CreateSelfAvatar(VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex, rig.position, rig.rotation);
                // The user's spawn, from which the telemetry times her first teleport.
                EventBus.TriggerEvent(new Events.AvatarEvents.FirstTimeCreateSelfAvatarEvent());
            }

            // The players already in the room when we come in: their avatars are there, no appear effect.
            string myId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            // Our own id is skipped so that we never get a second, remote-style avatar.
            foreach (string userId in eventArg.usersId)
            {
                if (userId != myId)
                {
                    SpawnAvatar(userId, false);
                }
            }
        }

        private void OnOtherPlayerJoinedRoom(OtherPlayerJoinedRoomEvent eventArg)
        {
            SpawnAvatar(eventArg.userId, true);
        }

        private void OnOtherPlayerLeftRoom(OtherPlayerLeftRoomEvent eventArg)
        {
            // Removing the entry frees its place for FreeLocation; an id with no entry is a no-op.
            userLocations.Remove(eventArg.user.Profile.Id);
        }

        private void SpawnAvatar(string userId, bool isNewcomer)
        {
            int location;
            // A second spawn for the same id reuses that player's place instead of taking another.
            if (!userLocations.TryGetValue(userId, out location))
            {
                location = FreeLocation();
                userLocations[userId] = location;
            }

            // Example: location 8 gives angle 2π·8/32 = π/2, so sin is 1 and cos is 0, and the
            // position is (1.5, 0, 0).
            float angle = 2f * Mathf.PI * location / SpawnLocationCount;
            Vector3 position = new Vector3(Mathf.Sin(angle), 0f, Mathf.Cos(angle)) * SpawnRingRadius;
            // Looking along -position turns the avatar toward the ring's centre; position is never
            // zero because the radius is 1.5, so normalizing it is well defined.
            Quaternion rotation = Quaternion.LookRotation(-position.normalized, Vector3.up);
            Debug.Log("[VRMeetingAvatarSpawnLocationManager] Spawn avatar of " + userId + " at location " + location);
            VRMeetingAvatarManager.instance.AddOtherPlayersAvatar(userId, isNewcomer, isNewcomer, position, rotation);
        }

        private int FreeLocation()
        {
            // Scanning from 0 returns the lowest free index, so if the player at place 3 leaves,
            // the next joiner gets 3.
            HashSet<int> taken = new HashSet<int>(userLocations.Values);
            for (int i = 0; i < SpawnLocationCount; i++)
            {
                if (!taken.Contains(i))
                {
                    return i;
                }
            }
            // Reached only when all 32 places are taken, so players then share places: with 32
            // entries the 33rd player gets 32 % 32 = 0, and the 34th gets 1.
            return userLocations.Count % SpawnLocationCount;
        }
    }
}
