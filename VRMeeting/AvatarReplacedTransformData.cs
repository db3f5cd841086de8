/*
 * Records, for each hand of the given avatar, which transform replaces it and which parts of the
 * pose it replaces. Adding a replacement stores the record and moves the avatar's controller onto
 * the transform once. IsTransformReplaced lets other code check the record, and removing only
 * drops it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Parts of another user's avatar whose tracking is replaced by a transform of the scene (a hand held in a
    /// handshake, for example): while a part is replaced the network pose no longer limits it.
    /// </summary>
    public class AvatarReplacedTransformData
    {
        public enum ReplacedPart
        {
            LeftHand,
            RightHand
        }

        public enum ReplacedMethod
        {
            Position,
            Rotation,
            PositionAndRotation
        }

        private readonly VRMeetingAvatar avatar;
        private readonly Dictionary<ReplacedPart, KeyValuePair<ReplacedMethod, Transform>> replacedTransforms = new Dictionary<ReplacedPart, KeyValuePair<ReplacedMethod, Transform>>();

        public AvatarReplacedTransformData(VRMeetingAvatar avatar)
        {
            this.avatar = avatar;
        }

        public void AddReplacedTransform(ReplacedPart replacedPart, ReplacedMethod replacedMethod, Transform replaceTransform)
        {
            // A second add for the same hand overwrites the first record.
            replacedTransforms[replacedPart] = new KeyValuePair<ReplacedMethod, Transform>(replacedMethod, replaceTransform);
            Transform controller = replacedPart == ReplacedPart.LeftHand ? avatar.leftController : avatar.rightController;
            if (controller != null && replaceTransform != null) {
                // Position moves only the position, Rotation only the rotation, and
                // PositionAndRotation both. A missing controller or transform still stores the
                // record but moves nothing.
                if (replacedMethod != ReplacedMethod.Rotation) {
                    controller.position = replaceTransform.position;
                }
                if (replacedMethod != ReplacedMethod.Position) {
                    controller.rotation = replaceTransform.rotation;
                }
            }
        }

        public void RemoveReplacedTransform(ReplacedPart replacedPart)
        {
            // The controller keeps the pose it last had; nothing is restored. Removing a part that
            // was never added does nothing.
            replacedTransforms.Remove(replacedPart);
        }

        public bool IsTransformReplaced(ReplacedPart replacedPart)
        {
            return replacedTransforms.ContainsKey(replacedPart);
        }
    }
}
