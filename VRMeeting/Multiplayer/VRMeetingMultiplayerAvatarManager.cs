/*
 * Connects the meeting's room events to the generic multiplayer avatar layer, and adds elbow,
 * facial and hand-pose data to the rig, head and hand pose read through the base
 * GetOtherPlayerPose. Join, leave and disconnect events drive a per-player lifecycle: each other
 * player's id gets an avatar registration plus one predictor in each of three dictionaries, and
 * they are dropped together when that player or the local player leaves. Outgoing data is gathered
 * by GetLocalPlayerCustomSyncData from the local avatar into a string-keyed dictionary. Incoming
 * dictionaries go through SetOtherPlayerCustomSyncData into the matching predictors. The
 * GetOtherPlayerPose overloads then read those predictors back, and GetOtherPlayerCustomSyncData
 * overrides the remote hand transforms with each hand's ray pose.
 */
using System.Collections.Generic;
using CommonComponent;
using CommonComponent.Multiplayer;
using VRMeeting.Events.Multiplayer;
using UnityEngine;
using VRMeeting.Data;

namespace VRMeeting.Multiplayer
{
    // Handle POST, GET vr rig pose and custom sync data.
    public class VRMeetingMultiplayerAvatarManager : MultiplayerAvatarManager
    {
        #region Singleton

        /// <summary>
        /// Cached scene instance behind the instance property; it stays null until the first access
        /// finds a component.
        /// </summary>
        private static VRMeetingMultiplayerAvatarManager vRMeetingMultiplayerAvatarManager;
        public static VRMeetingMultiplayerAvatarManager instance
        {
            get
            {
                // Unity's overloaded bool check treats a destroyed component as false, so a
                // destroyed cached instance triggers a fresh scene search instead of being
                // returned. If no active object carries this component, the property logs a
                // warning and returns null, and the search repeats on every later access.
                if (!vRMeetingMultiplayerAvatarManager)
                {
                    vRMeetingMultiplayerAvatarManager = FindObjectOfType(typeof(VRMeetingMultiplayerAvatarManager)) as VRMeetingMultiplayerAvatarManager;

                    if (!vRMeetingMultiplayerAvatarManager)
                    {
                        Debug.LogWarning("[VRMeetingMultiplayerAvatarManager] There need to be one active VRMeetingMultiplayerManager script on a GameObject in your scene.");
                    }
                }

                return vRMeetingMultiplayerAvatarManager;
            }
        }

        #endregion

        #region Parameter

        /// <summary>
        /// Keys shared by GetLocalPlayerCustomSyncData and SetOtherPlayerCustomSyncData; sender and
        /// receiver must use the same strings, because the receiving side ignores any key it does
        /// not match.
        /// </summary>
        private const string rightElbowKey = "RightElbow";
        private const string leftElbowKey = "LeftElbow";
        private const string genericKey = "generic";
        private const string leftHandPoseKey = "LeftHandPose";
        private const string rightHandPoseKey = "RightHandPose";

        /// <summary>
        /// Per remote player state keyed by player id. The join handlers add the same id to all
        /// three maps, and the leave, left-room and disconnect handlers remove it from all three,
        /// so these handlers keep the key sets in step.
        /// </summary>
        public Dictionary<string, VRMeetingMultiplayerElbowPredictor> elbowsPredictors = new Dictionary<string, VRMeetingMultiplayerElbowPredictor>();
        public Dictionary<string, VRMeetingMultiplayerFacialPredictor> facialPredictors = new Dictionary<string, VRMeetingMultiplayerFacialPredictor>();
        public Dictionary<string, VRMeetingMultiplayerHandPosePredictor> handPosePredictors = new Dictionary<string, VRMeetingMultiplayerHandPosePredictor>();

        /// <summary>
        /// Reused buffer for outgoing sync data: each GetLocalPlayerCustomSyncData call clears and
        /// refills it and returns the same instance, so a caller holding an earlier result sees it
        /// change on the next call.
        /// </summary>
        private Dictionary<string, object> customDatas = new Dictionary<string, object>();

        #endregion

        #region Unity methods

        /// <summary>
        /// Only room events are subscribed here; network-manager listening and the local pose
        /// tracker start later, in OnPlayerJoinedRoom.
        /// </summary>
        private void Start()
        {
            StartListeningVRMeetingEvent();
        }

        /// <summary>
        /// Stops network listening and pose tracking and clears other avatars even if no room was
        /// joined, so destruction while still in a room leaves nothing running; the predictor maps
        /// are not cleared here.
        /// </summary>
        private void OnDestroy()
        {
            StopListeningNetworkManagerEvent();
            StopLocalPlayerPoseTracker();

            StopListeningVRMeetingEvent();
            ClearAllOtherPlayersAvatar();
        }

        #endregion

        #region Event listening

        /// <summary>
        /// Each subscription must be matched by a StopListeningEvent call with the same handler in
        /// StopListeningVRMeetingEvent, otherwise the bus keeps calling into a destroyed component.
        /// </summary>
        private void StartListeningVRMeetingEvent()
        {
            EventBus.StartListeningEvent<DisconnectedToServerEvent>(OnDisconnectedToServer);
            EventBus.StartListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            EventBus.StartListeningEvent<PlayerLeftRoomEvent>(OnPlayerLeftRoom);
            EventBus.StartListeningEvent<OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoom);
            EventBus.StartListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
        }

        private void StopListeningVRMeetingEvent()
        {
            EventBus.StopListeningEvent<DisconnectedToServerEvent>(OnDisconnectedToServer);
            EventBus.StopListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            EventBus.StopListeningEvent<PlayerLeftRoomEvent>(OnPlayerLeftRoom);
            EventBus.StopListeningEvent<OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoom);
            EventBus.StopListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
        }

        /// <summary>
        /// A disconnect gets the same teardown as leaving the room, so a later join starts with
        /// empty predictor maps and no avatars left over from the previous session.
        /// </summary>
        public void OnDisconnectedToServer(DisconnectedToServerEvent eventArg)
        {
            StopListeningNetworkManagerEvent();
            StopLocalPlayerPoseTracker();
            ClearAllOtherPlayersAvatar();
            ClearAllOtherPlayersElbowPredictor();
            ClearAllOtherPlayersFacialPredictor();
            ClearAllOtherPlayersHandPosePredictor();
        }

        public void OnPlayerJoinedRoom(PlayerJoinedRoomEvent eventArg)
        {
            Debug.Log("[VRMeetingMultiplayerAvatarManager][OnPlayerJoinedRoom] Joined room.");

            SetLocalPlayerId(VRMeetingDataManager.instance.UsersData.Me.Profile.Id);

            // Register other players ( already exists in the room ).
            foreach (var id in eventArg.usersId)
            {
                // The room's member list includes the local user; skipping that id keeps the local
                // player from getting a remote avatar and predictors. Example: usersId of [a, me,
                // b] registers only a and b.
                if (id != VRMeetingDataManager.instance.UsersData.Me.Profile.Id)
                {
                    RegisterOtherPlayersAvatar(id);
                    RegisterOtherPlayersElbowPredictor(id);
                    RegisterOtherPlayersFacialPredictor(id);
                    RegisterOtherPlayersHandPosePredictor(id);
                }
            }

            // Listening and pose tracking start only after the existing players are registered, so
            // custom data that reaches SetOtherPlayerCustomSyncData for them is not dropped for
            // lack of an elbow predictor.
            StartListeningNetworkManagerEvent();
            StartLocalPlayerPoseTracker();
        }

        public void OnPlayerLeftRoom(PlayerLeftRoomEvent eventArg)
        {
            Debug.Log("[VRMeetingMultiplayerAvatarManager][OnPlayerJoinedRoom] Left room.");

            StopListeningNetworkManagerEvent();
            StopLocalPlayerPoseTracker();
            ClearAllOtherPlayersAvatar();
            ClearAllOtherPlayersElbowPredictor();
            ClearAllOtherPlayersFacialPredictor();
            ClearAllOtherPlayersHandPosePredictor();
        }

        /// <summary>
        /// A newly arrived player gets all four registrations; for a repeated id the predictor
        /// registrations log and keep the existing predictor.
        /// </summary>
        public void OnOtherPlayerJoinedRoom(OtherPlayerJoinedRoomEvent eventArg)
        {
            Debug.Log("[VRMeetingMultiplayerAvatarManager][OnOtherPlayerJoinedRoom] Player id: " + eventArg.userId);
            RegisterOtherPlayersAvatar(eventArg.userId);
            RegisterOtherPlayersElbowPredictor(eventArg.userId);
            RegisterOtherPlayersFacialPredictor(eventArg.userId);
            RegisterOtherPlayersHandPosePredictor(eventArg.userId);
        }

        /// <summary>
        /// The id is taken from the user's profile here, while the join event carries it directly;
        /// ids that were never registered are skipped by the unregister methods without error.
        /// </summary>
        public void OnOtherPlayerLeftRoom(OtherPlayerLeftRoomEvent eventArg)
        {
            Debug.Log("[VRMeetingMultiplayerAvatarManager][OnOtherPlayerLeftRoom] Player id: " + eventArg.user.Profile.Id);
            UnregisterOtherPlayersAvatar(eventArg.user.Profile.Id);
            UnregisterOtherPlayersElbowPredictor(eventArg.user.Profile.Id);
            UnregisterOtherPlayersFacialPredictor(eventArg.user.Profile.Id);
            UnregisterOtherPlayersHandPosePredictor(eventArg.user.Profile.Id);
        }

        #endregion

        #region Get other players pose

        /// <summary>
        /// Extends the base rig, head and hand lookup with elbow positions. Returns true only when
        /// the base lookup succeeds and the player has an elbow predictor. An elbow the predictor
        /// reports as invalid stays null while the call still returns true, so callers must check
        /// each nullable separately.
        /// </summary>
        public bool GetOtherPlayerPose(string playerId, out TransformData rigData, out TransformData headData, out TransformData lhandData, out TransformData rHandData, out Vector3? leftElbowPosition, out Vector3? rightElbowPosition)
        {
            // Out parameters must be assigned on every path, including the false returns, so all
            // outputs start as null.
            rigData = null;
            headData = null;
            lhandData = null;
            rHandData = null;
            leftElbowPosition = null;
            rightElbowPosition = null;

            // Get other players local pose.
            if (GetOtherPlayerPose(playerId, out rigData, out headData, out lhandData, out rHandData))
            {
                // Get other players elbow postion.
                VRMeetingMultiplayerElbowPredictor elbowPredictor = null;
                if (elbowsPredictors.TryGetValue(playerId, out elbowPredictor))
                {
                    if (elbowPredictor.IsRightElbowValid())
                    {
                        rightElbowPosition = elbowPredictor.GetRightElbowPosition();
                    }
                    if (elbowPredictor.IsLeftElbowValid())
                    {
                        leftElbowPosition = elbowPredictor.GetLeftElbowPosition();
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Full remote pose including face and hand pose. It succeeds only if the elbow overload
        /// succeeds and the player has both a facial and a hand-pose predictor; otherwise it
        /// returns false with facial and hand pose left null, even though the transform outputs may
        /// already be filled.
        /// </summary>
        public bool GetOtherPlayerPose(string playerId, out TransformData rigData, out TransformData headData, out TransformData lhandData, out TransformData rHandData, out Vector3? leftElbowPosition, out Vector3? rightElbowPosition, out AvatarFacialData facialData, out AvatarHandPoseData leftHandPoseData, out AvatarHandPoseData rightHandPoseData)
        {
            rigData = null;
            headData = null;
            lhandData = null;
            rHandData = null;
            leftElbowPosition = null;
            rightElbowPosition = null;
            facialData = null;
            leftHandPoseData = null;
            rightHandPoseData = null;

            VRMeetingMultiplayerFacialPredictor facialPredictor = null;
            VRMeetingMultiplayerHandPosePredictor handPosePredictor = null;

            // Get other players pose except facial data.
            if (GetOtherPlayerPose(playerId, out rigData, out headData, out lhandData, out rHandData, out leftElbowPosition, out rightElbowPosition))
            {
                // Get other players facial data.
                if (facialPredictors.TryGetValue(playerId, out facialPredictor) &&
                    handPosePredictors.TryGetValue(playerId, out handPosePredictor))
                {
                    // A new record is built on each call; a field whose predictor check fails is
                    // left as the constructor set it, not carried over from an earlier call.
                    facialData = new AvatarFacialData();
                    if (facialPredictor.IsLeftEyeGazeDirectionValid())
                    {
                        facialData.leftEyeGazeDirection = facialPredictor.GetLeftEyeGazeDirection();
                    }
                    if (facialPredictor.IsRightEyeGazeDirectionValid())
                    {
                        facialData.rightEyeGazeDirection = facialPredictor.GetRightEyeGazeDirection();
                    }
                    if (facialPredictor.IsEyeFacialValid())
                    {
                        facialData.eyeWeightings = facialPredictor.GetEyeFacial();
                    }
                    if (facialPredictor.IsLipFacialValid())
                    {
                        facialData.lipWeightings = facialPredictor.GetLipFacial();
                    }

                    // Hand pose is passed through without a validity check;
                    // GetOtherPlayerCustomSyncData handles a null from these same getters, so
                    // callers here should too.
                    leftHandPoseData = handPosePredictor.GetLeftHandPoseData();
                    rightHandPoseData = handPosePredictor.GetRightHandPoseData();
                    return true;
                }
                return false;
            }
            return false;
        }

        #endregion

        #region Custom sync data

        /// <summary>
        /// A key-value pair to register valued data : key must be string.
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, object> GetLocalPlayerCustomSyncData()
        {
            // Entries are added only for data present now, so the receiver must treat every key as
            // optional. Example: with a right elbow value, no left elbow, eye gaze tracking on and
            // lip sync off, the result holds RightElbow and generic, and the generic record's
            // lipWeightings is never set.
            customDatas.Clear();

            if (VRMeetingAvatarManager.instance.PlayerRightElbowPosition.HasValue)
            {
                Vector3 data = VRMeetingAvatarManager.instance.PlayerRightElbowPosition.Value;
                customDatas.Add(rightElbowKey, data);
            }

            // The elbow values come from the avatar manager and are sent even when the self avatar
            // is null; only the facial and hand pose entries depend on the avatar.
            VRMeetingAvatar avatar = VRMeetingAvatarManager.instance.SelfAvatar;
            if (VRMeetingAvatarManager.instance.PlayerLeftElbowPosition.HasValue)
            {
                Vector3 data = VRMeetingAvatarManager.instance.PlayerLeftElbowPosition.Value;
                customDatas.Add(leftElbowKey, data);
            }

            if (avatar != null)
            {
                // facial starts null and is created by whichever tracking branch applies first, so
                // the generic entry is sent only when eye tracking or lip sync is one of the
                // listed types.
                AvatarFacialData facial = null;
                var controller = avatar.avatarController;
                // Both eye tracking types send gaze directions and eye weightings together in the
                // same record.
                if (controller.EyeTrackingType == LanneVo.EyeTrackingType.EyeGazeDirection ||
                    controller.EyeTrackingType == LanneVo.EyeTrackingType.EyeWeightings)
                {
                    if (facial == null)
                        facial = new AvatarFacialData();

                    facial.leftEyeGazeDirection = controller.LeftEyeGazeDirection;
                    facial.rightEyeGazeDirection = controller.RightEyeGazeDirection;
                    facial.eyeWeightings = controller.EyeWeightings;
                }

                if (controller.LipSyncType == LanneVo.LipSyncType.Apex ||
                    controller.LipSyncType == LanneVo.LipSyncType.Viseme)
                {
                    if (facial == null)
                        facial = new AvatarFacialData();

                    facial.lipWeightings = controller.LipWeightings;
                }

                if (facial != null)
                {
                    customDatas.Add(genericKey, facial);
                }
            }

            // Each hand's pose data is added as the tracker's own object, and only when it is
            // non-null, so a missing hand leaves its key out.
            if (avatar != null && avatar.HandPoseTracker.LeftHandPoseData != null)
            {
                customDatas.Add(leftHandPoseKey, avatar.HandPoseTracker.LeftHandPoseData);
            }
            if(avatar != null && avatar.HandPoseTracker.RightHandPoseData != null)
            {
                customDatas.Add(rightHandPoseKey, avatar.HandPoseTracker.RightHandPoseData);
            }

            return customDatas;
        }

        /// <summary>
        /// Apply custom data for each proper avatars.
        /// </summary>
        /// <remarks>See also <seealso cref="GetLocalPlayerCustomSyncData"/>. </remarks>
        /// <param name="customData"></param>
        public override void SetOtherPlayerCustomSyncData(string playerId, Dictionary<string, object> customData)
        {
            // Entries are dispatched by key, unknown keys are ignored, and a player with no elbow
            // predictor gets nothing applied. The elbow map serves as the membership test for all
            // three maps because registration in this class adds the same id to each. Values are
            // cast back to the types GetLocalPlayerCustomSyncData put in, so a different type
            // under one of these keys makes the cast throw.
            if (elbowsPredictors.ContainsKey(playerId))
            {
                foreach (var data in customData)
                {
                    if (data.Key == rightElbowKey)
                    {
                        elbowsPredictors[playerId].SetRightElbowPosition((Vector3)data.Value);
                    }
                    if (data.Key == leftElbowKey)
                    {
                        elbowsPredictors[playerId].SetLeftElbowPosition((Vector3)data.Value);
                    }
                    if (data.Key == genericKey)
                    {
                        // The whole facial record is copied field by field into the predictor,
                        // including fields the sender left unset.
                        facialPredictors[playerId].SetLeftEyeGazeDirection(((AvatarFacialData)data.Value).leftEyeGazeDirection);
                        facialPredictors[playerId].SetRightEyeGazeDirection(((AvatarFacialData)data.Value).rightEyeGazeDirection);
                        facialPredictors[playerId].SetEyeFacial(((AvatarFacialData)data.Value).eyeWeightings);
                        facialPredictors[playerId].SetLipFacial(((AvatarFacialData)data.Value).lipWeightings);
                    }
                    if (data.Key == leftHandPoseKey)
                    {
                        handPosePredictors[playerId].SetLeftHandPoseData((AvatarHandPoseData)data.Value);
                    }

                    if(data.Key == rightHandPoseKey)
                    {
                        handPosePredictors[playerId].SetRightHandPoseData((AvatarHandPoseData)data.Value);
                    }
                }
            }
        }

        #endregion

        #region Elbow Predictors

        /// <summary>
        /// A duplicate registration keeps the existing predictor and its last received data rather
        /// than replacing it.
        /// </summary>
        private void RegisterOtherPlayersElbowPredictor(string playerId)
        {
            Debug.Log("[VRMeetingMultiplayerAvatarManager][RegisterOtherPlayersElbowPredictor] Register elbow predictors of player " + playerId);

            if (elbowsPredictors.ContainsKey(playerId))
            {
                Debug.Log("[VRMeetingMultiplayerAvatarManager][RegisterOtherPlayersElbowPredictor] Already registered.");
                return;
            }

            VRMeetingMultiplayerElbowPredictor predictor = new VRMeetingMultiplayerElbowPredictor();
            elbowsPredictors.Add(playerId, predictor);
        }

        private void RegisterOtherPlayersFacialPredictor(string playerId)
        {
            Debug.Log("[VRMeetingMultiplayerAvatarManager][RegisterOtherPlayersFacialPredictor] Register facial predictors of player " + playerId);

            if (facialPredictors.ContainsKey(playerId))
            {
                Debug.Log("[VRMeetingMultiplayerAvatarManager][RegisterOtherPlayersFacialPredictor] Already registered.");
                return;
            }

            VRMeetingMultiplayerFacialPredictor predictor = new VRMeetingMultiplayerFacialPredictor();
            facialPredictors.Add(playerId, predictor);
        }

        private void RegisterOtherPlayersHandPosePredictor(string playerId)
        {
            Debug.Log("[VRMeetingMultiplayerAvatarManager][RegisterOtherPlayersHandPosePredictor] Register hand pose predictor of player " + playerId);

            if (handPosePredictors.ContainsKey(playerId))
            {
                Debug.Log("[VRMeetingMultiplayerAvatarManager][RegisterOtherPlayersHandPosePredictor] Already registered.");
                return;
            }

            VRMeetingMultiplayerHandPosePredictor predictor = new VRMeetingMultiplayerHandPosePredictor();
            handPosePredictors.Add(playerId, predictor);
        }

        /// <summary>
        /// Removing an id that is not present does nothing, so leave events for players never
        /// registered pass through quietly.
        /// </summary>
        private void UnregisterOtherPlayersElbowPredictor(string playerId)
        {
            Debug.Log("[VRMeetingMultiplayerAvatarManager][UnregisterOtherPlayersElbowPredictor] Unregister elbow predictors of player " + playerId);

            if (elbowsPredictors.ContainsKey(playerId))
            {
                elbowsPredictors.Remove(playerId);
            }
        }

        private void UnregisterOtherPlayersFacialPredictor(string playerId)
        {
            Debug.Log("[VRMeetingMultiplayerAvatarManager][UnregisterOtherPlayersFacialPredictor] Unregister facial predictors of player " + playerId);

            if (facialPredictors.ContainsKey(playerId))
            {
                facialPredictors.Remove(playerId);
            }
        }

        private void UnregisterOtherPlayersHandPosePredictor(string playerId)
        {
            Debug.Log("[VRMeetingMultiplayerAvatarManager][UnregisterOtherPlayersHandPosePredictor] Unregister hand pose predictor of player " + playerId);

            if (handPosePredictors.ContainsKey(playerId))
            {
                handPosePredictors.Remove(playerId);
            }
        }

        /// <summary>
        /// Bulk clears used on leaving the room or disconnecting; unlike unregistering, no
        /// per-player log line is written.
        /// </summary>
        private void ClearAllOtherPlayersElbowPredictor()
        {
            elbowsPredictors.Clear();
        }

        private void ClearAllOtherPlayersFacialPredictor()
        {
            facialPredictors.Clear();
        }

        private void ClearAllOtherPlayersHandPosePredictor()
        {
            handPosePredictors.Clear();
        }

        #endregion

        #region Custom Sync Data

        /// <summary>
        /// Called with a remote player's transform outputs; for each hand that has pose data, that
        /// hand's transform is replaced by the hand-ray position and rotation. A hand with no pose
        /// data, or a player with no hand-pose predictor, keeps whatever the caller passed in.
        /// </summary>
        protected override void GetOtherPlayerCustomSyncData(string playerId, ref TransformData rigData, ref TransformData headData, ref TransformData lHandData, ref TransformData rHandData)
        {
            // Hand pose
            VRMeetingMultiplayerHandPosePredictor handPosePredictor = null;
            if (handPosePredictors.TryGetValue(playerId, out handPosePredictor) && handPosePredictor != null)
            {
                AvatarHandPoseData leftHandPoseData = handPosePredictor.GetLeftHandPoseData();
                if(leftHandPoseData != null)
                {
                    // The ray pose is written into the otherPlayerLeftHandData field and lHandData
                    // is set to that field object rather than a new one, so the result should be
                    // used before the next call overwrites it.
                    otherPlayerLeftHandData.position = leftHandPoseData.handRayPosition;
                    otherPlayerLeftHandData.rotation = leftHandPoseData.handRayRotation;

                    lHandData = otherPlayerLeftHandData;
                }

                AvatarHandPoseData rightHandPoseData = handPosePredictor.GetRightHandPoseData();
                if(rightHandPoseData != null)
                {
                    // Same as the left hand: the right ray pose goes into the
                    // otherPlayerRightHandData field, which rHandData then refers to.
                    otherPlayerRightHandData.position = rightHandPoseData.handRayPosition;
                    otherPlayerRightHandData.rotation = rightHandPoseData.handRayRotation;

                    rHandData = otherPlayerRightHandData;
                }
            }
        }

        #endregion
    }
}
