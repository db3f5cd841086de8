/*
 * Sends the local rig, head and hand poses over the unreliable multiplayer channel at a fixed
 * interval and turns other players' received poses into predicted transforms. A subclass first
 * sets the local id and registers remote players, then starts listening and the send coroutine.
 * Messages from itself or from unregistered players are dropped. Each accepted message overwrites
 * a per-player record: the rig is stored as it came, while head and hand poses feed predictors
 * that GetOtherPlayerPose samples later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CommonComponent.Multiplayer
{
    /// <summary>
    /// Sends the local player's rig, head and controller poses (with the custom data of the subclass) to the room at a
    /// fixed interval, and keeps each other player's last poses behind a predictor so their avatars glide towards them.
    /// </summary>
    public abstract class MultiplayerAvatarManager : MonoBehaviour
    {
        /// <summary>
        /// Used both to tag outgoing poses and to filter incoming messages, so every unreliable
        /// message with another id is ignored here.
        /// </summary>
        private const int PlayerTransformMessageId = 41;

        /// <summary>
        /// Read on every loop of the send coroutine, so a change takes effect after the wait
        /// already running.
        /// </summary>
        public float sendInterval = 0.05f;

        protected TransformData otherPlayerLeftHandData = new TransformData();
        protected TransformData otherPlayerRightHandData = new TransformData();

        /// <summary>
        /// One record per registered remote player; hasRig turns true on the first accepted
        /// message, and the hand flags follow only the latest message.
        /// </summary>
        private class OtherPlayerPose
        {
            public readonly AvatarPredictor predictor = new AvatarPredictor();
            public readonly TransformData rig = new TransformData();
            public bool hasRig;
            public bool hasLeftHand;
            public bool hasRightHand;
            /// <summary>
            /// Local receive time in Unix milliseconds, not a time sent by the other player.
            /// </summary>
            public long timestamp;
        }

        private string localPlayerId;
        private readonly Dictionary<string, OtherPlayerPose> otherPlayers = new Dictionary<string, OtherPlayerPose>();
        /// <summary>
        /// One instance is reused for every incoming message instead of allocating a new one each
        /// time.
        /// </summary>
        private readonly MultiplayerSyncPlayerTransformMessage receivedMessage = new MultiplayerSyncPlayerTransformMessage();
        private IEnumerator poseTrackerCoroutine;
        /// <summary>
        /// Keeps the processor from being registered twice and lets Stop skip the unregistering
        /// when nothing was registered.
        /// </summary>
        private bool isListening;

        /// <summary>
        /// Called on every send tick, and its result goes into the outgoing message.
        /// </summary>
        public abstract Dictionary<string, object> GetLocalPlayerCustomSyncData();

        /// <summary>
        /// Called only when a received message carries custom data.
        /// </summary>
        public abstract void SetOtherPlayerCustomSyncData(string playerId, Dictionary<string, object> customData);

        /// <summary>
        /// Runs last in GetOtherPlayerPose and may replace any of the four poses before they are
        /// returned.
        /// </summary>
        protected virtual void GetOtherPlayerCustomSyncData(string playerId, ref TransformData rigData, ref TransformData headData, ref TransformData lHandData, ref TransformData rHandData)
        {
        }

        protected void SetLocalPlayerId(string playerId)
        {
            localPlayerId = playerId;
        }

        protected void RegisterOtherPlayersAvatar(string playerId)
        {
            // Registering a player twice keeps the existing record and its predictor history.
            if (!otherPlayers.ContainsKey(playerId))
            {
                otherPlayers.Add(playerId, new OtherPlayerPose());
            }
        }

        protected void UnregisterOtherPlayersAvatar(string playerId)
        {
            // Drops the predictor history too, and later messages from this player are ignored
            // until it is registered again.
            otherPlayers.Remove(playerId);
        }

        protected void ClearAllOtherPlayersAvatar()
        {
            otherPlayers.Clear();
        }

        protected void StartListeningNetworkManagerEvent()
        {
            // When no multiplayer manager exists yet, isListening stays false, so calling this
            // again later can still register.
            if (!isListening && VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance)
            {
                VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance.RegisterUnreliableMultiplayerMessageProcessor(OnReceivedMessage);
                isListening = true;
            }
        }

        protected void StopListeningNetworkManagerEvent()
        {
            if (isListening && VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance)
            {
                VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance.UnregisterUnreliableMultiplayerMessageProcessor(OnReceivedMessage);
            }
            // Cleared even when the manager is gone, so a later Start registers again.
            isListening = false;
        }

        protected void StartLocalPlayerPoseTracker()
        {
            // Stopping first ensures that only one send loop runs.
            StopLocalPlayerPoseTracker();
            poseTrackerCoroutine = SendLocalPlayerPose();
            StartCoroutine(poseTrackerCoroutine);
        }

        protected void StopLocalPlayerPoseTracker()
        {
            if (poseTrackerCoroutine != null)
            {
                StopCoroutine(poseTrackerCoroutine);
                poseTrackerCoroutine = null;
            }
        }

        /// <summary>
        /// The last poses of another player, predicted for this frame; false before any pose of the player came.
        /// </summary>
        public bool GetOtherPlayerPose(string playerId, out TransformData rigData, out TransformData headData, out TransformData lHandData, out TransformData rHandData)
        {
            rigData = null;
            headData = null;
            lHandData = null;
            rHandData = null;
            OtherPlayerPose pose;
            // False for an unregistered player and for a registered one whose first message has
            // not yet come.
            if (!otherPlayers.TryGetValue(playerId, out pose) || !pose.hasRig)
            {
                return false;
            }
            // The rig is the raw last pose, not predicted, and it is the same object that later
            // messages update in place.
            rigData = pose.rig;
            // Head and hands come back null while their position predictor is not yet valid.
            headData = Predict(pose.predictor.HeadPredictor, pose.timestamp);
            if (pose.hasLeftHand)
            {
                lHandData = Predict(pose.predictor.LeftHandPredictor, pose.timestamp);
            }
            if (pose.hasRightHand)
            {
                rHandData = Predict(pose.predictor.RightHandPredictor, pose.timestamp);
            }
            GetOtherPlayerCustomSyncData(playerId, ref rigData, ref headData, ref lHandData, ref rHandData);
            return true;
        }

        /// <summary>
        /// How often (seconds) the local player's pose is sent.
        /// </summary>
        public void SetSyncInterval(float interval)
        {
            sendInterval = interval;
        }

        private static TransformData Predict(TransformPredictor predictor, long timestamp)
        {
            // The prediction is only trusted once the position predictor reports it valid.
            if (!predictor.PositionPrediction.IsValid())
            {
                return null;
            }
            // Scale is always one, because predictors carry only position and rotation.
            TransformData data = new TransformData(predictor.PositionPrediction.GetPosition(), predictor.RotationPrediction.GetRotation(), Vector3.one);
            data.timestamp = timestamp;
            return data;
        }

        private IEnumerator SendLocalPlayerPose()
        {
            while (true)
            {
                VRSystem vrSystem = VRSystem.instance;
                // A tick without rig, head or multiplayer manager sends nothing but still waits,
                // so sending resumes once they exist.
                if (vrSystem != null && vrSystem.CameraRigRoot != null && vrSystem.HmdManager.CameraHeadObj != null && VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance != null)
                {
                    MultiplayerSyncPlayerTransformMessage message = new MultiplayerSyncPlayerTransformMessage(localPlayerId,
                        Read(vrSystem.CameraRigRoot.transform),
                        Read(vrSystem.HmdManager.CameraHeadObj.transform),
                        vrSystem.RightControllerManager.IsReady() ? Read(vrSystem.RightControllerManager.ControllerObj.transform) : null,
                        vrSystem.LeftControllerManager.IsReady() ? Read(vrSystem.LeftControllerManager.ControllerObj.transform) : null,
                        GetLocalPlayerCustomSyncData());
                    VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance.SendMessageUnreliable(
                        new MessageInfo(NetworkTargets.OTHERS, PlayerTransformMessageId, message.PackDataToBytes()));
                }
                yield return new WaitForSeconds(sendInterval);
            }
        }

        private static TransformData Read(Transform transform)
        {
            // lossyScale gives the world scale, matching the world position and rotation.
            return new TransformData(transform.position, transform.rotation, transform.lossyScale);
        }

        private void OnReceivedMessage(MessageInfo messageInfo)
        {
            if (messageInfo.messageId != PlayerTransformMessageId)
            {
                return;
            }
            // Reset before unpacking so that a field the new data does not fill reads as null or a
            // fresh TransformData, not the previous sender's value.
            receivedMessage.playerId = null;
            receivedMessage.customTransformData = null;
            receivedMessage.cameraRigTransformData = new TransformData();
            receivedMessage.headTransformData = new TransformData();
            receivedMessage.rightHandTransformData = new TransformData();
            receivedMessage.leftHandTransformData = new TransformData();
            receivedMessage.UnPackBytesData(messageInfo.data);
            OtherPlayerPose pose;
            // Drops undecodable ids, the local player's own echo and unregistered players.
            if (receivedMessage.playerId == null || receivedMessage.playerId == localPlayerId || !otherPlayers.TryGetValue(receivedMessage.playerId, out pose))
            {
                return;
            }
            // A hand arriving as identity rotation at the zero position counts as absent: its
            // predictor is not fed, and GetOtherPlayerPose returns null for it.
            bool hasRightHand = receivedMessage.rightHandTransformData.rotation != Quaternion.identity || receivedMessage.rightHandTransformData.position != Vector3.zero;
            bool hasLeftHand = receivedMessage.leftHandTransformData.rotation != Quaternion.identity || receivedMessage.leftHandTransformData.position != Vector3.zero;
            pose.timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            // Fields are copied into the existing rig object rather than replacing it, so a
            // reference returned earlier by GetOtherPlayerPose sees the new values.
            pose.rig.position = receivedMessage.cameraRigTransformData.position;
            pose.rig.rotation = receivedMessage.cameraRigTransformData.rotation;
            pose.rig.scale = receivedMessage.cameraRigTransformData.scale;
            pose.rig.timestamp = pose.timestamp;
            pose.hasRig = true;
            // The head is fed on every accepted message, hands only when present.
            Feed(pose.predictor.HeadPredictor, receivedMessage.headTransformData);
            if (hasLeftHand)
            {
                Feed(pose.predictor.LeftHandPredictor, receivedMessage.leftHandTransformData);
            }
            if (hasRightHand)
            {
                Feed(pose.predictor.RightHandPredictor, receivedMessage.rightHandTransformData);
            }
            // Set after feeding; an absent hand keeps its old samples in the predictor, but the
            // cleared flag hides them until the hand returns.
            pose.hasLeftHand = hasLeftHand;
            pose.hasRightHand = hasRightHand;
            if (receivedMessage.customTransformData != null)
            {
                SetOtherPlayerCustomSyncData(receivedMessage.playerId, receivedMessage.customTransformData);
            }
        }

        private static void Feed(TransformPredictor predictor, TransformData data)
        {
            // Only position and rotation reach the predictor; scale from the message is dropped.
            predictor.PositionPrediction.SetPosition(data.position);
            predictor.RotationPrediction.SetRotation(data.rotation);
        }
    }
}
